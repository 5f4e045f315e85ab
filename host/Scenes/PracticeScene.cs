using UnityEngine;

namespace Host
{
    /// <summary>The Practice scene (empty until its issue).</summary>
    public static class PracticeScene
    {
        public static void Register()
        {
            Engine.RegisterScene("Practice", () => { });
        }
    }
}
