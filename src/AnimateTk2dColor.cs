using UnityEngine;

/// <summary>
/// Runs in the editor too, for previews.
/// </summary>
[ExecuteInEditMode]
public class AnimateTk2dColor : MonoBehaviour
{
  public Color Col;

  private tk2dBaseSprite _sprite;

  // Use this for initialization
  void Start () {
    _sprite = GetComponent<tk2dBaseSprite>();
  }
	
  // Update is called once per frame
  void Update ()
  {
    // Set every frame, so animating Col drives the tint.
    _sprite.color = Col;
  }
}
