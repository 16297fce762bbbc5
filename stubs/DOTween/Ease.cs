// Stand-in for DOTween's Ease, LoopType, RotateMode and TweenCallback, with the ease curves the scripts use.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Holds only some of DOTween's Ease values and has no Unset, so numbers differ; LoopType lacks
    /// Incremental and RotateMode lacks WorldAxisAdd.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, OutQuad, InQuart, OutQuart, InBack, OutBack, OutElastic }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    internal static class EaseCurve
    {
        const double S = 1.70158;

        internal static float Eval(Ease e, float f)
        {
            double x = f;
            switch (e)
            {
                case Ease.Linear: return f;
                case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InQuart: return (float)(x * x * x * x);
                case Ease.OutQuart: x = 1 - x; return (float)(1 - x * x * x * x);
                case Ease.InBack: return (float)(x * x * ((S + 1) * x - S));
                case Ease.OutBack: x -= 1; return (float)(x * x * ((S + 1) * x + S) + 1);
                case Ease.OutElastic:
                    if (x <= 0 || x >= 1) return f;
                    double o = 0.3 / (2 * Math.PI) * Math.Asin(1 / S);
                    return (float)(S * Math.Pow(2, -10 * x) * Math.Sin((x - o) * 2 * Math.PI / 0.3) + 1);
                default: return (float)(x * (2 - x));
            }
        }
    }
}
