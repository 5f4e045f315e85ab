using UnityEngine;
using UnityEngine.UI;

namespace Practice
{
    /// <summary>
    /// One fighter's line of the result panel (prefab UIshow/personkd): children "pic" (Image),
    /// "lv", "kill" and "dead" (Text).
    /// </summary>
    public class KDBar : MonoBehaviour
    {
        public void showkdtext(Transform tran)
        {
            Hero.CollectAttack collect = tran.GetComponent<Hero.CollectAttack>();
            transform.Find("pic").GetComponent<Image>().sprite = FileReadManager.readPicfile(tran.GetComponent<PersonForm.SelfForm>().getuititle());
            transform.Find("lv").GetComponent<Text>().text = "Lv：" + tran.GetComponent<Hero.Self>().getLv();
            transform.Find("kill").GetComponent<Text>().text = "击杀:" + collect.getkillcount();
            transform.Find("dead").GetComponent<Text>().text = "死亡:" + collect.getdeadcount();
        }
    }
}
