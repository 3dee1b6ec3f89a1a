/*
 * The sorting order is twice the object's sibling index. It is applied to every child sprite,
 * including inactive ones, and to the negated local z, and it is reapplied whenever the sibling
 * index changes.
 */
using UnityEngine;

/// <summary>
/// Sets the z axis of the object position and sprites sortign order from its place in the heirarchy
/// </summary>
public class SetOrderFromHeirarchy : MonoBehaviour {
    private tk2dBaseSprite[] _sprites;
    private int _order;
	void Start () 
    {
        _sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
        // Doubling leaves a free odd slot above each object. Sibling 3 gets order 6, and sprites
        // named Need get 7, so they draw over that object's other sprites but below sibling 4's,
        // which get 8.
        _order = transform.GetSiblingIndex() * 2;
        SetOrder();
	}
	
	void Update () 
    {
        if(_order != transform.GetSiblingIndex() * 2)
        {
            _order = transform.GetSiblingIndex() * 2;
            SetOrder();
        }
	}

    void SetOrder()
    {
        for (int i = 0; i < _sprites.Length; i++) 
        {
            if(_sprites[i].name == "Need")
            {
                _sprites[i].SortingOrder = _order + 1;
            }
            else
            {
                _sprites[i].SortingOrder = _order;
            }


            Vector3 pos = transform.localPosition;
            pos.z = -_order;
            transform.localPosition = pos;
        }
    }

    public void BringToTop()
    {
        // Takes effect on the next Update, which notices the changed sibling index.
        transform.SetAsLastSibling();
    }

    public void SendToBack()
    {
        transform.SetAsFirstSibling();
    }
}
