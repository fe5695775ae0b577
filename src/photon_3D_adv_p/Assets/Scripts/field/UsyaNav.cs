/*
 * Every frame it turns the head toward target and feeds the agent's squared speed into the
 * animator's Speed parameter, ignoring any exception. StartMoveUsya waits until the position stops
 * changing between 0.1 s samples. Then, if an event id is set, it makes the target's PersonNav
 * follow this object and redraws the target's uwasa a second later.
 */
using UnityEngine;
using System.Collections;

public class UsyaNav : MonoBehaviour
{
    public Transform target;
    public GameObject head;
    //NavMeshAgent
    private NavMeshAgent agent;
    public Animator animator;
    // Use this for initialization
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }
    // Update is called once per frame
    void Update()
    {
        try
        {
            head.transform.LookAt(target);
            animator.SetFloat("Speed", agent.velocity.sqrMagnitude);
        }
        catch (System.Exception e)
        {
        }
    }

    /// <summary>
    /// 移動が止まるまで待ち、対象にウサギを追いかけさせる
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartMoveUsya()
    {
        //位置が変わらなくなるまで待つ
        Vector3 lastPos = transform.position;
        yield return new WaitForSeconds(0.1f);
        // Compares positions 0.1 s apart; Vector3 inequality uses Unity's approximate comparison,
        // so tiny drift counts as stopped.
        while (transform.position != lastPos)
        {
            lastPos = transform.position;
            yield return new WaitForSeconds(0.1f);
        }

        if (StaticBeen.GetEventId() != 0)
        {
            //対象はウサギを追いかける
            target.GetComponent<PersonNav>().target = transform;
            yield return new WaitForSeconds(1);
            //噂の表示を更新する
            target.FindChild("sotai").GetComponent<UwasaFlow>().UpdateUwasa2();
        }        

        yield return new WaitForSeconds(1);

        yield return null;
    }
}
