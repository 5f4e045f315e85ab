using UnityEngine;

namespace Host
{
    /// <summary>The ButtonSetting scene (empty until its issue).</summary>
    public static class ButtonSettingScene
    {
        public static void Register()
        {
            Engine.RegisterScene("ButtonSetting", () => { });
        }
    }
}
