/*
 * Static helpers for detecting a key release, setting single transform components, applying a
 * layer to a hierarchy and formatting race times.
 */
using System;
using UnityEngine;

public class Util : MonoBehaviour
{
    public static bool keyPressEnabled = true;
    /// <summary>
    /// A single slot shared by every key, so only the most recently held key can report a release.
    /// </summary>
    private static KeyCode lastKey;

    /// <summary>
    /// Verifica se as teclas foram precionadas e depois soltas
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool KeyPressed(KeyCode key)
    {
        if (!keyPressEnabled) return false;
        if (Input.GetKey(key))
        {
            lastKey = key;
        }
        else
        {
            // Reports true only on the first call after the key is let go, provided an earlier
            // call saw it held; clearing the slot stops repeats.
            if (lastKey == key)
            {
                lastKey = KeyCode.None;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Seta o angulo y de rotação do objeto
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="angle"></param>
    public static void SetEulerAngleY(Transform transform, int angle)
    {
        Quaternion rot = transform.rotation;
        Vector3 ang = rot.eulerAngles;
        ang.y = angle;
        rot.eulerAngles = ang;
        transform.rotation = rot;
    }

    public static void SetRotationX(Transform transform, int angle)
    {
        Quaternion rot = transform.rotation;
        // Writes the raw quaternion component, not an Euler angle in degrees; the Y and Z variants
        // below work the same way.
        rot.x = angle;
        transform.rotation = rot;
    }

    public static void SetRotationY(Transform transform, int angle)
    {
        Quaternion rot = transform.rotation;
        rot.y = angle;
        transform.rotation = rot;
    }

    public static void SetRotationZ(Transform transform, int angle)
    {
        Quaternion rot = transform.rotation;
        rot.z = angle;
        transform.rotation = rot;
    }

    public static void SetPositionX(Transform transform, float value)
    {
        Vector3 pos = transform.position;
        pos.x = value;
        transform.position = pos;
    }

    public static void SetLocalPositionX(Transform transform, float value)
    {
        Vector3 pos = transform.localPosition;
        pos.x = value;
        transform.localPosition = pos;
    }

    public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;
        // Walks the whole child hierarchy depth-first, so every descendant gets the layer.
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    public static string FormatTimeSpan(TimeSpan? tempo)
    {
        var horario = "00:00,000";
        try
        {
            if (tempo != null)
            {
                var timeSpan = (TimeSpan)tempo;
                // Only minutes, seconds and milliseconds are shown, so hours are dropped: 1 h 2
                // min 3.004 s gives 02:03,004. Null keeps the zero default.
                horario = string.Empty + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00") + "," + timeSpan.Milliseconds.ToString("000");
            }
        }
        catch (Exception)
        {
        }

        return horario;
    }

}
