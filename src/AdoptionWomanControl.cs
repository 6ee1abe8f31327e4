using UnityEngine;

/// <summary>
/// The adoption woman: while she is in town the children in her care walk with her, ready to be
/// adopted (MayorAdoptionControl shows them). Once a child is adopted and the town has celebrated,
/// she leaves with the others.
/// </summary>
public class AdoptionWomanControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	/// <summary>The children she brings: townspeople objects kept for this, not in the town's list.</summary>
	public NPCControl[] children = new NPCControl[0];
	public bool childrenOut;

	private string[] boyNames = new string[] {"Tom", "Jack", "Harry", "Sam", "Leo", "Alfie"};
	private string[] girlNames = new string[] {"Lily", "Emma", "Grace", "Mia", "Ruby", "Daisy"};

	void Update () {
		if (!pbs.ready) {
			return;
		}
		if (!childrenOut && !pbs.childAdopted) {
			bringChildren(transform.position);
		}
	}

	/// <summary>
	/// The children come out around the given spot, each a boy or girl of 3 to 10 with a new name
	/// and look.
	/// </summary>
	public void bringChildren(Vector3 around) {
		for (int i = 0; i < children.Length; i++) {
			NPCControl c = children[i];
			if (c == null || c.gameObject == pbs.adoptedChild) {
				continue;
			}
			bool male = Random.value < 0.5f;
			string[] names = male ? boyNames : girlNames;
			c.gameObject.SetActive(true);
			c.isAdoptionWomanChild = true;
			c.initNPC(male, false, names[Mathf.Min((int)(Random.value * names.Length), names.Length - 1)], false);
			c.cg.age = 3 + (int)(Random.value * 8);
			c.cg.dontAge = true;
			c.cg.generateLook();
			Vector3 pos = around + new Vector3(-3f + 3f * i, 0, -3f);
			pos.y = c.transform.position.y;
			c.transform.position = pos;
			c.cg.transform.position = pos;
		}
		childrenOut = true;
	}

	/// <summary>
	/// The children who were not adopted go away.
	/// </summary>
	public void childrenLeave() {
		if (!childrenOut) {
			return;
		}
		for (int i = 0; i < children.Length; i++) {
			NPCControl c = children[i];
			if (c == null || c.gameObject == pbs.adoptedChild) {
				continue;
			}
			c.isAdoptionWomanChild = false;
			c.gameObject.SetActive(false);
		}
		childrenOut = false;
	}

	/// <summary>
	/// The adoption celebration is over: she leaves town, and the other children with her.
	/// </summary>
	public void adoptionWomanFinished() {
		childrenLeave();
		gameObject.SetActive(false);
		Debug.Log("Adoption woman has left town");
	}
}
