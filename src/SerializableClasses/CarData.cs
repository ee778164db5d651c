using System;

namespace SerializableClasses
{
    // Values of each upgrade level of a car (Resources/Config/CarSettings{n}), indexed by level - 1.
    [Serializable]
    public class CarData
    {
        public float[] Health = new float[0];
        public float[] Engine = new float[0];
        public float[] Turbo = new float[0];
        public float[] Wheels = new float[0];
        public float[] Suspansion = new float[0];
        public float[] Ram = new float[0];
        public CarsValues.Rocket[] Rockets = new CarsValues.Rocket[0];
    }
}
