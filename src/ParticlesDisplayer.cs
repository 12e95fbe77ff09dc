/*
 * Shows and hides the RawImage on the assigned RectTransform in step with ParticlesPlayer. It
 * starts hidden, subscribes to the player's OnPlay and OnStop events in Start, and unsubscribes on
 * destroy. It needs ParticlesPlayer.Instance to be set before Start runs.
 */
using UnityEngine.UI;

public class ParticlesDisplayer : UnityEngine.MonoBehaviour {
	
	public UnityEngine.RectTransform imageTransform;

	public void ResetPosition() {
		// This sets the position relative to the anchors, unlike MoveToPosition, which sets the
		// world position.
		this.imageTransform.anchoredPosition = UnityEngine.Vector2.zero;
	}

	public void MoveToPosition(UnityEngine.Vector3 pos) {
		this.imageTransform.position = pos;
	}
	
	public void Disable() {
		this.imageTransform.GetComponent<RawImage> ().enabled = false;
	}

	public void Enable()
	{
		this.imageTransform.GetComponent<RawImage>().enabled = true;	   
	}

	// Use this for initialization
	public void Start () {		
		Disable();
		ParticlesPlayer.Instance.OnPlay.AddListener(Enable);       
		ParticlesPlayer.Instance.OnStop.AddListener(Disable);
	}
	
	private void OnDestroy() {
		// Unity's overloaded null check also catches a player that is already destroyed.
		if (ParticlesPlayer.Instance != null && ParticlesPlayer.Instance.OnPlay != null && ParticlesPlayer.Instance.OnStop != null) {
			ParticlesPlayer.Instance.OnPlay.RemoveListener(Enable);
			ParticlesPlayer.Instance.OnStop.RemoveListener(Disable);
		}
	}
}
