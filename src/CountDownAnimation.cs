/*
 * Plays a countdown animation on a single instance reached through ins. Start hides it, and Show
 * reactivates it, stores the manager and starts CountDown. After 3 s the sprite is thrown off with
 * a random sideways force and spin, and only then is the manager's update and input unblocked.
 */
using System.Collections;
using UnityEngine;

public class CountDownAnimation : MonoBehaviour
{
	private static CountDownAnimation ins;

    private GameManager gameManager;

	private void Awake()
	{
		ins = this;
	}

	private void Start()
	{
        gameObject.active = false;
	}

    public static void Show(GameManager manager)
	{
		ins.gameObject.active = true;
        ins.gameManager = manager;
		ins.StartCoroutine(CountDown());
	}

    private static IEnumerator CountDown()
    {
        yield return new WaitForSeconds(0.1f);
        ins.rigidbody.isKinematic = true;
        ins.transform.position = new Vector3(0.0f, 0.0f, ins.transform.position.z);
        ins.gameObject.transform.rotation = Quaternion.identity;

        ins.GetComponent<PackedSprite>().PlayAnim(0);
        yield return  new WaitForSeconds(3f);
        ins.rigidbody.isKinematic = false;
        var rRangeX = Random.Range(-10000, 10000);
        ins.rigidbody.AddForce(new Vector3(rRangeX, 20000, 0));
        ins.rigidbody.AddTorque(new Vector3(0, 0, Random.value*500));
        ins.gameManager.blockUpdateAndInput = false;
    }
}
