using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// Records a run (body and wheel positions and angles every Interval seconds) and replays it on a
// ghost car. A record is kept in PlayerPrefs under the id given to Init ("{pack}_{level}_{car}").
[System.Serializable]
public class Car2DGhostModuleBase : Car2DModuleBase
{
    // True on a replaying ghost; false stops the replay.
    [HideInInspector]
    public bool Enabled;
    // True while this car is being recorded.
    [HideInInspector]
    public bool isWrite;
    public float Interval = 0.1f;

    private List<Transform> joints;
    private Transform body;
    // The record's key; a ghost replays the record of the car it was spawned as.
    [HideInInspector]
    public string id;
    // Per sample: time, body x, y, angle, then x, y, angle of each joint.
    private List<float> record = new List<float>();

    public void Init(List<Transform> _joints, Transform _body, string _id, int engine, int nitro, int armor,
        int wheel = 0, int absorber = 0, int[] ram = null, int decal = 0, int color = 0)
    {
        joints = _joints;
        body = _body;
        id = _id;
    }

    public void StartRecording()
    {
        record.Clear();
        isWrite = true;
        StartCourotine(Recording());
    }

    // Saves what is recorded so far; with time > 0 it goes on recording for that many seconds and
    // saves again.
    public void SaveRecord(float time = 0)
    {
        Save();
        if (time > 0)
            StartCourotine(SaveLater(time));
        else
            isWrite = false;
    }

    public void StartPlay()
    {
        string data = PlayerPrefs.GetString(id, "");
        if (data.Length == 0)
            return;
        string[] items = data.Split(';');
        float[] values = new float[items.Length];
        for (int i = 0; i < items.Length; i++)
            values[i] = float.Parse(items[i], CultureInfo.InvariantCulture);
        StartCourotine(Playing(values));
    }

    IEnumerator Recording()
    {
        float time = 0;
        float next = 0;
        while (isWrite)
        {
            if (time >= next)
            {
                record.Add(time);
                Sample(body);
                foreach (Transform joint in joints)
                    Sample(joint);
                next += Interval;
            }
            yield return null;
            time += Time.deltaTime;
        }
    }

    private void Sample(Transform t)
    {
        record.Add(t.position.x);
        record.Add(t.position.y);
        record.Add(t.eulerAngles.z);
    }

    IEnumerator SaveLater(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        isWrite = false;
        Save();
    }

    private void Save()
    {
        string[] items = new string[record.Count];
        for (int i = 0; i < record.Count; i++)
            items[i] = record[i].ToString(CultureInfo.InvariantCulture);
        PlayerPrefs.SetString(id, string.Join(";", items));
        PlayerPrefs.Save();
    }

    IEnumerator Playing(float[] values)
    {
        int stride = 4 + joints.Count * 3;
        int i = 0;
        float time = 0;
        while (Enabled && values.Length >= 2 * stride)
        {
            while (i + 2 * stride < values.Length && values[i + stride] <= time)
                i += stride;
            float k = Mathf.InverseLerp(values[i], values[i + stride], time);
            Place(body, values, i + 1, stride, k);
            for (int j = 0; j < joints.Count; j++)
                Place(joints[j], values, i + 4 + j * 3, stride, k);
            // The ghost stops at the end of the record.
            if (k >= 1)
                yield break;
            yield return null;
            time += Time.deltaTime;
        }
    }

    private void Place(Transform t, float[] values, int at, int stride, float k)
    {
        t.position = new Vector3(Mathf.Lerp(values[at], values[at + stride], k), Mathf.Lerp(values[at + 1], values[at + 1 + stride], k), t.position.z);
        t.rotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(values[at + 2], values[at + 2 + stride], k));
    }
}
