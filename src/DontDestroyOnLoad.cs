using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour 
{
	/// <summary>
	/// Any other kept object with the same name means this one is a later copy and destroys itself.
	/// </summary>
	void Start () 
	{
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad[] array = FindObjectsOfType<DontDestroyOnLoad>();
		
		// If we already have an instance of this, destroy the object
		// which was just created.
		if( array.Length > 1 )
		{
			foreach (DontDestroyOnLoad d in array)
			{
				if (d.gameObject.name == gameObject.name && d.gameObject != gameObject)
				{
					Destroy( this.gameObject );
				}
			}
		}
	}
}
