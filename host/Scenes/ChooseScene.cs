using UnityEngine;

namespace Host
{
    /// <summary>The Choose scene (empty until its issue).</summary>
    public static class ChooseScene
    {
        public static void Register()
        {
            Engine.RegisterScene("Choose", () => { });
        }
    }
}
