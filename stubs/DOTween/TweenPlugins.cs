// Stand-in for DOTween's value plugins: how floats, vectors, rotations and jumps are interpolated.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    internal static class TweenPlugins
    {
        internal static Tweener Float(UnityEngine.Object o, float d, Func<float> get, Action<float> set, float end)
            => new Tweener(o, d, () => { float s = get(); return e => set(s + (end - s) * e); });

        internal static Tweener Vec2(UnityEngine.Object o, float d, Func<Vector2> get, Action<Vector2> set, Vector2 end)
            => new Tweener(o, d, () => { var s = get(); return e => set(s + (end - s) * e); });

        internal static Tweener Vec3(UnityEngine.Object o, float d, Func<Vector3> get, Action<Vector3> set, Vector3 end)
            => new Tweener(o, d, () => { var s = get(); return e => set(s + (end - s) * e); });

        internal static Tweener Rotate(Transform t, bool local, Vector3 end, float d, RotateMode mode) => new Tweener(t, d, () =>
        {
            var q = local ? t.localRotation : t.rotation;
            Vector3 s = q.eulerAngles, c = end - s;
            if (mode == RotateMode.Fast) c = new Vector3(Wrap(c.x), Wrap(c.y), Wrap(c.z));
            return e =>
            {
                var r = mode == RotateMode.LocalAxisAdd ? q * Quaternion.Euler(end * e) : Quaternion.Euler(s + c * e);
                if (local) t.localRotation = r; else t.rotation = r;
            };
        });

        static float Wrap(float a)
        {
            a %= 360f;
            return a > 180f ? a - 360f : a < -180f ? a + 360f : a;
        }

        internal static Sequence Jump(Component o, Func<Vector3> get, Action<Vector3> set, Vector3 end, float power, int jumps, float d)
        {
            var seq = DOTween.Sequence();
            seq.target = o;
            return seq.Append(new Tweener(o, d, () =>
            {
                var s = get();
                return e =>
                {
                    float h = e * jumps % 1f;
                    set(s + (end - s) * e + new Vector3(0, power * 4 * h * (1 - h), 0));
                };
            }).SetEase(Ease.Linear));
        }
    }
}

// A type, so that a file's `using DG.Tweening.Plugins.Options;` compiles.
namespace DG.Tweening.Plugins.Options
{
    internal struct NoOptions
    {
    }
}
