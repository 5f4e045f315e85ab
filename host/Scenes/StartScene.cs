// Stand-in for the editor-made scenes and prefabs (not the game's own files): built in code for the engine stand-in.
using Frame;
using Start;
using UnityEngine;

namespace Host
{
    /// <summary>The title scene, loaded first: FrameMain (kept across scenes), camera, start button.</summary>
    public static class StartScene
    {
        public static void Register()
        {
            Engine.RegisterScene("Start", () =>
            {
                new GameObject("FrameMain").AddComponent<FrameMain>();
                Ui.MainCamera();
                Transform canvas = Ui.Canvas();
                StartSceneAll all = new GameObject("StartSceneAll").AddComponent<StartSceneAll>();
                all.btnpressstart = Ui.Button(canvas, "btnpressstart", "开始");
            });
        }
    }
}
