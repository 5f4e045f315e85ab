using UnityEngine;

namespace Host
{
    /// <summary>The online scenes olConnect, olMenu and olPractice (empty until their issues).</summary>
    public static class OnlineScenes
    {
        public static void Register()
        {
            Engine.RegisterScene("olConnect", () => { });
            Engine.RegisterScene("olMenu", () => { });
            Engine.RegisterScene("olPractice", () => { });
        }
    }
}
