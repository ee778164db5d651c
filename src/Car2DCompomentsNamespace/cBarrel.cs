using System;
using UnityEngine;

namespace Car2DCompomentsNamespace
{
    [Serializable]
    public class cBarrel
    {
        [HideInInspector]
        public System.Action<float> callback;
        float minVolume = 0f;
        [SerializeField]
        public float maxVolume;
        [SerializeField]
        float volume;
        [SerializeField]
        float overVolume;

        public float Volume
        {
            get {
                return this.volume + overVolume;
            }
            set
            {
                this.volume = value;
                if (this.callback!=null)
                {
                    // Reports the fill fraction of maxVolume, leaving out any overflow.
                    this.callback(this.volume / this.maxVolume);
                }
            }
        }

        /// <summary>
        /// Subtracts value, and a negative value refills. Anything above maxVolume is kept as
        /// overVolume, and the volume never drops below zero. Returns how far the volume with its
        /// overflow fell: with volume 5, Use(10) returns 5, and a refill returns a negative amount.
        /// </summary>
        public float Use(float value)
        {
            float currentValue = this.volume + overVolume;
            float unclampValue = currentValue - value;
            if (unclampValue>maxVolume)
            {
                overVolume = unclampValue - maxVolume;
            }else
            {
                overVolume = 0;
            }
            Volume = Mathf.Clamp(unclampValue,this.minVolume, this.maxVolume);
            return currentValue - (this.volume + overVolume);
        }

        public void Restore(float value)
        {
            Use(-value);
        }
    }
}
