using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Small helpers shared by the scripts: shaking, scale tweens and reading the values MiniJSON2
/// returns (long, double, bool, string).
/// </summary>
public static class GHTool
{
    /// <summary>
    /// Adds a ShakingScript to the object and starts it; the script removes itself when done.
    /// </summary>
    public static void Shake(GameObject target, Vector3 magnitude, float period, float duration, float delay)
    {
        ShakingScript shaker = target.AddComponent<ShakingScript>();
        shaker.Shake(magnitude, period, duration, delay);
    }

    /// <summary>
    /// Tweens localScale to the target over the time; a later call on the same object replaces
    /// the running tween.
    /// </summary>
    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTween tween = target.GetComponent<ScaleTween>();
        if (tween == null)
        {
            tween = target.AddComponent<ScaleTween>();
        }
        tween.Begin(scale, time);
    }

    public static int GetIntFromDict(string key, Dictionary<string, object> dict)
    {
        return Convert.ToInt32(dict[key]);
    }

    public static long GetLongFromDict(string key, Dictionary<string, object> dict)
    {
        return Convert.ToInt64(dict[key]);
    }

    public static bool GetBoolFromDict(string key, Dictionary<string, object> dict)
    {
        return Convert.ToBoolean(dict[key]);
    }

    public static string GetStringFromDict(string key, Dictionary<string, object> dict)
    {
        return dict[key] as string;
    }

    public class ScaleTween : MonoBehaviour
    {
        private Vector3 fromScale;
        private Vector3 toScale;
        private float duration;
        private float timer;
        private bool running;

        public void Begin(Vector3 scale, float time)
        {
            fromScale = transform.localScale;
            toScale = scale;
            duration = time;
            timer = 0f;
            running = true;
        }

        void Update()
        {
            if (!running)
            {
                return;
            }
            timer += Time.deltaTime;
            if (timer >= duration)
            {
                transform.localScale = toScale;
                running = false;
            }
            else
            {
                transform.localScale = Vector3.Lerp(fromScale, toScale, timer / duration);
            }
        }
    }
}
