// Stand-in for CodeStage Advanced FPS Counter (CodeStage.AdvancedFPSCounter): measures frames per second over each second of real time.
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
    public class AFPSCounter : MonoBehaviour
    {
        float elapsed;
        int frames;

        public float LastFps { get; private set; }

        void Update()
        {
            frames++;
            elapsed += Time.unscaledDeltaTime;
            if (elapsed < 1f) return;
            LastFps = frames / elapsed;
            frames = 0;
            elapsed = 0f;
        }

        public override string DescribeForDump() => isActiveAndEnabled ? "FPS " + Mathf.RoundToInt(LastFps) : null;
    }
}
