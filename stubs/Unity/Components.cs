// Stand-in for the Unity engine: built-in components and assets (renderers, particles, animator,
// audio, camera, sprites, gradients and curves). This is not the real engine: nothing is drawn or
// played, the components only keep the state the game scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    /// <summary>Blank placeholder art.</summary>
    public class Sprite : Object { }

    /// <summary>Silent placeholder sound.</summary>
    public class AudioClip : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Behaviour { }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only sets isPlaying, which then stays true until Stop is called; Unity clears
        /// isPlaying by itself when a clip that does not loop ends.
        /// </summary>
        public void Play() => isPlaying = true;
        /// <summary>
        /// Plays nothing and leaves isPlaying as it is; Unity plays the given clip once on this
        /// source without changing clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        /// <summary>
        /// Does nothing and creates no object, whereas Unity creates a temporary object with an
        /// AudioSource to play the clip and destroys it afterwards.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        /// <summary>Stub-only: the parameter values, by name (bool, float or int).</summary>
        public Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        /// <summary>
        /// A trigger is stored as true and stays true, since nothing here resets it; Unity clears a
        /// trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => Get<int>(name);

        T Get<T>(string name) => parameters.TryGetValue(name, out object value) && value is T t ? t : default;
    }

    /// <summary>
    /// main ignores tags here: it takes the first enabled Camera it meets, while Unity only
    /// considers enabled cameras tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The first enabled Camera on an active scene object.</summary>
        public static Camera main => Player.sceneObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Camera>()).FirstOrDefault(c => c.enabled);
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time) => (this.color, this.time) = (color, time);
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) => (this.alpha, this.time) = (alpha, time);
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] colors = new GradientColorKey[0];
        GradientAlphaKey[] alphas = new GradientAlphaKey[0];

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])colors.Clone();
            set => colors = value.OrderBy(k => k.time).ToArray();
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])alphas.Clone();
            set => alphas = value.OrderBy(k => k.time).ToArray();
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        /// <summary>Linear between keys, clamped outside them; white where no keys are set.</summary>
        public Color Evaluate(float time)
        {
            Color color = colors.Length == 0 ? Color.white
                : Keys.Sample(colors.Select(k => k.time).ToArray(), colors.Select(k => k.color).ToArray(), time, Color.Lerp);
            color.a = alphas.Length == 0 ? 1f
                : Keys.Sample(alphas.Select(k => k.time).ToArray(), alphas.Select(k => k.alpha).ToArray(), time, Mathf.Lerp);
            return color;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) => (this.time, this.value) = (time, value);
    }

    /// <summary>A curve through its keys, linear between them (Unity's tangents are not modelled).</summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] frames;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get => (Keyframe[])frames.Clone();
            set => frames = value.OrderBy(k => k.time).ToArray();
        }

        public int length => frames.Length;
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        /// <summary>
        /// Returns a straight line, unlike Unity, whose EaseInOut gives a curve with flat tangents
        /// at both ends.
        /// </summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return Linear(timeStart, valueStart, timeEnd, valueEnd);
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        public float Evaluate(float time)
        {
            if (frames.Length == 0)
            {
                return 0f;
            }
            float start = frames[0].time, span = frames[frames.Length - 1].time - start;
            WrapMode mode = time < start ? preWrapMode : postWrapMode;
            if (span > 0f && (time < start || time > start + span))
            {
                float offset = time - start;
                if (mode == WrapMode.Loop)
                {
                    time = start + offset - (float)Math.Floor(offset / span) * span;
                }
                else if (mode == WrapMode.PingPong)
                {
                    float back = offset - (float)Math.Floor(offset / (2f * span)) * 2f * span;
                    time = start + span - Math.Abs(back - span);
                }
            }
            return Keys.Sample(frames.Select(k => k.time).ToArray(), frames.Select(k => k.value).ToArray(), time, Mathf.Lerp);
        }
    }

    static class Keys
    {
        /// <summary>Linear interpolation between sorted keys, clamped to the first and last value.</summary>
        internal static T Sample<T>(float[] times, T[] values, float time, Func<T, T, float, T> lerp)
        {
            if (time <= times[0])
            {
                return values[0];
            }
            for (int i = 1; i < times.Length; i++)
            {
                if (time <= times[i])
                {
                    return lerp(values[i - 1], values[i], (time - times[i - 1]) / (times[i] - times[i - 1]));
                }
            }
            return values[values.Length - 1];
        }
    }
}
