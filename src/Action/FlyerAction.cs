using FlyerModel;
using Hero;
using UnityEngine;
using Util;

namespace Action
{
    /// <summary>
    /// 弹道: spawns the flyers (skill projectiles) of the fighter or tower it sits on.
    /// </summary>
    public class FlyerAction : MonoBehaviour
    {
        /// <summary>
        /// Spawns BaseModel/Flyer/flyer at offset from tran, placed as PositionFindChange places it:
        /// Turn in front of tran and facing its way, FTurn behind it and facing back, NoMod
        /// unmirrored and facing right. The flyer gets this owner's targets and stats, the path of
        /// its config and the skill id. picttarget puts it on the layer nothing looks for
        /// (State.getflyerLayer); picreverse parents it to tran and pins it at its place there.
        /// </summary>
        public Transform flyerplay(Transform tran, Vector2 offset, string path, bool picttarget, bool picreverse, string skillid, Turn turntype)
        {
            State state = GetComponent<State>();
            Self self = GetComponent<Self>();
            Vector2 pos = GetComponent<DistanceManager>().PositionFindChange(tran, offset, turntype);
            Quaternion rot = Quaternion.Euler(0, 0, 0);
            if (turntype == Turn.Turn)
            {
                rot = tran.rotation;
            }
            else if (turntype == Turn.FTurn)
            {
                rot = tran.rotation.y == 0 ? Quaternion.Euler(0, 180, 0) : Quaternion.Euler(0, 0, 0);
            }
            GameObject go = Instantiate(ResourcesManager.current.getGameObject("BaseModel/Flyer/flyer"), pos, rot);
            go.layer = state.getflyerLayer(picttarget);
            if (picreverse)
            {
                go.transform.SetParent(tran, true);
                go.AddComponent<FlyerParent>().setlocalpos();
            }

            Flyer flyer = new Flyer();
            flyer.Transform = transform;
            flyer.Animtran = tran;
            flyer.Path = path;
            flyer.Skillid = skillid;
            flyer.Tags = state.getattackTags();
            flyer.Layerhero = state.getattackLayer(1);
            flyer.Layers = state.getattackLayer(0);
            flyer.Lv = self.getLv();
            flyer.Ad = self.getAD();
            flyer.Ap = self.getAP();
            flyer.Adddp = self.Adddp;
            flyer.Apddp = self.Apddp;
            flyer.Nattacktruehurt = self.Nattacktruehurt;
            flyer.Nattackmp = self.Nattackmp;
            flyer.Nattackmore = self.Nattackmore;
            flyer.Nattackignore = self.Nattackignore;
            flyer.Nattackrecover = self.Nattackrecover;
            flyer.Aptruehurt = self.Aptruehurt;
            flyer.Apmp = self.Apmp;
            flyer.Apmore = self.Apmore;
            flyer.Apignore = self.Apignore;
            flyer.Aprecover = self.Aprecover;
            go.GetComponent<FlyerMain>().init(flyer);
            return go.transform;
        }
    }
}
