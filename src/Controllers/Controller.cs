/*
 * Keyboard control for a hero. Each frame it passes the MoveX/MoveY axes to InSideEntrust as a
 * walk and attacks while J is held. Releases of U, I, O and P play skills 1 to 4, and releases of
 * K and L play the recover and TSS extra skills. Releasing J schedules the end of the normal
 * attack 0.3 s later.
 */
using System;
using UnityEngine;

namespace Controllers
{
    public class Controller : MonoBehaviour
    {
        private float movex, movey;

        private Hero.InSideEntrust inside;

        // Use this for initialization
        void Start()
        {
            inside = GetComponent<Hero.InSideEntrust>();
        }

        // Update is called once per frame
        void Update()
        {
            movex = Input.GetAxis("MoveX");
            movey = Input.GetAxis("MoveY");
            // The null check guards only the walk call; the calls below use inside directly.
            if (inside != null)
            {
                inside.ASWalk(new Vector2(movex, movey));
            }
            if (Input.GetKey(KeyCode.J))
            {
                inside.ASNattack();
            }
            if (Input.GetKeyUp(KeyCode.J))
            {
                // A pending release is cancelled first, so quick repeated taps restart the 0.3 s
                // delay and only the last release calls ASReNattack.
                if (IsInvoking("nattactupeffect"))
                {
                    CancelInvoke("nattactupeffect");
                }
                Invoke("nattactupeffect", 0.3f);
            }
            if (Input.GetKeyUp(KeyCode.U))
            {
                inside.ASPlaySkill(Hero.Skill.Skill1);
            }
            if (Input.GetKeyUp(KeyCode.I))
            {
                inside.ASPlaySkill(Hero.Skill.Skill2);
            }
            if (Input.GetKeyUp(KeyCode.O))
            {
                inside.ASPlaySkill(Hero.Skill.Skill3);
            }
            if (Input.GetKeyUp(KeyCode.P))
            {
                inside.ASPlaySkill(Hero.Skill.Skill4);
            }
            if (Input.GetKeyUp(KeyCode.K))
            {
                inside.ASPlayexSkill(Action.Exskill.Recover);//回城
            }
            if (Input.GetKeyUp(KeyCode.L))
            {
                inside.ASPlayexSkill(Action.Exskill.TSS);//致敬
            }
        }
        /// <summary>
        /// Invoke reaches this method by its name string, so renaming it breaks the delayed
        /// release.
        /// </summary>
        void nattactupeffect()
        {
            inside.ASReNattack();
        }

    }
}
