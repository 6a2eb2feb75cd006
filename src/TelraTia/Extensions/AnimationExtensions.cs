using UnityEngine;

namespace TelraTia.Extensions
{
    public static class AnimationExtensions
    {
        // Shows the clip's first frame and holds it there: the clip is rewound, played, sampled and then stopped from advancing.
        public static void PauseAnimationOnFirstFrame(this Animation self, string clipName)
        {
            AnimationState state = self[clipName];
            state.time = 0f;
            self.Play(clipName);
            self.Sample();
            state.enabled = false;
        }
    }
}
