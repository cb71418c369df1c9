using UnityEngine;

// classe de la trompette
public class PistonTrumpet : MonoBehaviour 
{
	private int id;
	private bool okClick;
	private Trumpet trumpet;

	// Init la trompette
	public void Init(int num) {
		id				= num;
		// The Trumpet must sit on the grandparent of this piston.
		trumpet			= transform.parent.parent.GetComponent<Trumpet>();
		okClick			= true;
	}

	// Quand le bouton souris monte
	protected void OnMouseUp() {
		if(okClick)
			OnClick();
	}

	// Quand le bouton souris est appuyé
	private void OnClick()
	{
		// The trigger name is built from id, so id 2 needs an Animator trigger named "piston2".
		trumpet.anim.SetTrigger("piston"+id);
		trumpet.anim.SetTrigger("poot");
		trumpet.PlayPiston(id);
	}

	void OnMouseEnter() {
		R.get.SetCursorClick();
	}

	void OnMouseExit() {
		R.get.SetCursorNormal();
	}
}
