/*
 * Turns a roster button into a character picker: init shows the entry's portrait and wires the
 * click, which opens the local preview offline or sends the pick to ChooseModel online.
 */
using UnityEngine;
using UnityEngine.UI;

public class Personbtn : MonoBehaviour
{
    private MapT<string, string> personmap;

    public void init(MapT<string, string> mapc)
    {
        GetComponent<Image>().sprite = FileReadManager.readPicfile(mapc.getValue("pic"));
        personmap = mapc;
        GetComponent<Button>().onClick.AddListener(addbtn);
        transform.localScale = new Vector3(0.8f, 0.8f, 1f);
    }

    public void addbtn()
    {
        if (OLFrameMain.current.GameModelCh == GameModel.OFFLine)
        {
            Choose.ChooseMainAll.current.showbigpic(personmap);
        }
        else if (OLFrameMain.current.GameModelCh == GameModel.ONLine)
        {
            ChooseModel.current.choosePerson(personmap);
        }
    }
}
