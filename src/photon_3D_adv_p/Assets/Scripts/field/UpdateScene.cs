/*
 * Runs once when the scene starts and sets up the player and the people. With StaticBeen's damage
 * switch on, it refreshes people and hides the player by turning off gravity, the body mesh, the
 * collider and camera follow. Otherwise it snapshots every person's uwasa and level into
 * StaticBeen before Player.UpdatePerson, restores the player's physics and visuals, and repeats
 * the majority check from UwasaEnter.DestroyUwasaCal, putting a red "!!" bubble over each holder
 * of the most common uwasa.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpdateScene : MonoBehaviour
{
    private Player system;
    private GameObject player;
    // Use this for initialization
    void Start()
    {
        system = GameObject.Find("System").GetComponent<Player>();
        player = GameObject.FindGameObjectWithTag("Player").gameObject;

        // Control and Animator are left untouched in both branches; only CameraPos and
        // physics-related parts change.
        if (StaticBeen.GetDamageSw())
        {
            system.UpdatePerson();
            //Playerの操作
            player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            // Zero velocity with gravity off keeps the hidden player where it is.
            player.GetComponent<Rigidbody>().useGravity = false;
            player.transform.FindChild("body").GetComponent<SkinnedMeshRenderer>().enabled = false;
            player.GetComponent<CapsuleCollider>().enabled = false;
            player.GetComponent<CameraPos>().enabled = false;
        }
        else
        {
            // The snapshot follows the order of system.person and is taken before UpdatePerson, so
            // it holds the values from before the refresh.
            List<Uwasa> saveUwasas = new List<Uwasa>();
            List<int> saveUwasasLv = new List<int>();
            for (int i = 0; i < system.person.Length; i++)
            {
                saveUwasas.Add(system.person[i].status.uwasa);
                saveUwasasLv.Add(system.person[i].status.uwasaLv);
            }
            StaticBeen.SetSaveUwasas(saveUwasas);
            StaticBeen.SetSaveUwasasLv(saveUwasasLv);

            system.UpdatePerson();
            //Playerの操作
            player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            player.GetComponent<Rigidbody>().useGravity = true;
            player.transform.FindChild("body").GetComponent<SkinnedMeshRenderer>().enabled = true;
            player.GetComponent<CapsuleCollider>().enabled = true;
            player.GetComponent<CameraPos>().enabled = true;

            //エリア変更時に、吹き出しの色を変更する
            Uwasa[] uwasas = new Uwasa[StaticBeen.GetUwasas().Length];
            // This copy is sorted below so that index 0 ends up with the most held uwasa.
            StaticBeen.GetUwasas().CopyTo(uwasas, 0);

            int[] count = new int[StaticBeen.GetUwasas().Length];
            for (int i = 0; i < count.Length; i++)
            {
                count[i] = 0;
            }

            for (int i = 0; i < StaticBeen.GetPerson().Count; i++)
            {
                for (int j = 0; j < uwasas.Length; j++)
                {
                    try
                    {
                        // Each person's UwasaFlow is read under the sotai child; people without
                        // one are skipped by the catch.
                        if (uwasas[j].Equals(StaticBeen.GetPerson()[i].transform.FindChild("sotai").GetComponent<UwasaFlow>().person.status.uwasa)) count[j]++;
                    }
                    catch (System.NullReferenceException e)
                    {
                    }
                }
            }

            for (int i = 0; i < count.Length; i++)
            {
                for (int j = i + 1; j < count.Length; j++)
                {
                    // Counts and uwasas are swapped together so each count stays paired with its
                    // uwasa.
                    if (count[i] < count[j])
                    {
                        int save = count[i];
                        Uwasa saveUwasa = uwasas[i];
                        count[i] = count[j];
                        count[j] = save;

                        uwasas[i] = uwasas[j];
                        uwasas[j] = saveUwasa;
                    }
                }
            }

            // Needs more than half of all people: with 6 people Count/2 is 3, so at least 4 must
            // share the top uwasa; otherwise no bubble is shown.
            if (count[0] > StaticBeen.GetPerson().Count / 2)
            {
                for (int i = 0; i < StaticBeen.GetPerson().Count; i++)
                {
                    try
                    {
                        if (uwasas[0].Equals(StaticBeen.GetPerson()[i].transform.FindChild("sotai").GetComponent<UwasaFlow>().person.status.uwasa))
                        {
                            // Only holders of the top uwasa get the bubble; other people's bubbles
                            // keep their current state.
                            StaticBeen.GetPerson()[i].transform.FindChild("hukidashi").FindChild("huki").GetComponent<SpriteRenderer>().enabled = true;

                            StaticBeen.GetPerson()[i].transform.FindChild("hukidashi").FindChild("huki").FindChild("Text")
                                .GetComponent<TextMesh>().text = "!!";
                            StaticBeen.GetPerson()[i].transform.FindChild("hukidashi").FindChild("huki").FindChild("Text")
                                .GetComponent<TextMesh>().color = Color.red;
                            StaticBeen.GetPerson()[i].transform.FindChild("hukidashi").FindChild("huki").FindChild("Text")
                                .GetComponent<MeshRenderer>().enabled = true;
                        }
                    }
                    catch (System.NullReferenceException e)
                    {
                    }
                }

            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
