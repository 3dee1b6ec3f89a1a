/*
 * Moves a 2D object under a touch and reports pick-up, release and drops through events.
 * HandleInputDown picks the object up when a raycast under the touch first hits its drag collider.
 * UpdateLoop then turns the tracked touch into FollowTarget and moves the object by the change in
 * that target, or straight onto it when snapping. StartDrag and ForceStartDrag begin a drag
 * without a hit test; the touch handlers then do nothing until StopDrag, and outside code feeds
 * positions through UpdateDrag. On release the object goes back to its own layer, and a raycast
 * against the drop collider sets ReleasedOver. Start finds the colliders and camera, so it has to
 * run before any input.
 */
using UnityEngine;
using Scaffolding;

namespace ValnoNor
{
	/// <summary>
	/// Drag and drop logic
	/// </summary>
	public class DraggableObject : ScaryBehaviour
	{
		public delegate void DragEvent ();
		public event DragEvent ObjectDragged;
		public event DragEvent ObjectReleased;
		public event DragEvent InputReleasedOverObject;

		/// <summary>
		/// True when the last release landed on the drop collider; cleared on the next touch-driven
		/// input down.
		/// </summary>
		internal bool ReleasedOver;
		/// <summary>
		/// True from a successful pick-up until StopDrag.
		/// </summary>
		internal bool PickedUp;
		/// <summary>
		/// When set, the object moves onto the "UI" layer and into UI camera space for the drag.
		/// </summary>
		public bool MoveToUI;
		/// <summary>
		/// Holds x at the previous position, so the object moves only vertically.
		/// </summary>
		internal bool LockXAxis;
		/// <summary>
		/// Where the object is heading; UpdateDrag writes it, and UpdateLoop applies the axis lock
		/// and depth.
		/// </summary>
		public Vector3 FollowTarget;

		private bool _canDrag;
		private bool _draggingObject;
		private bool _snapToMouse;
		/// <summary>
		/// Last applied target; when not snapping, the object moves by the difference between this
		/// and the new target.
		/// </summary>
		private Vector3 _previousPosition;
		private Collider2D _dragArea;
		private Collider2D _dropArea;
		private Camera _UICamera;
		/// <summary>
		/// Main camera position at the start of the drag, added to UI camera points when MoveToUI
		/// is set.
		/// </summary>
		private Vector3 _initialPos;
		private bool _autoDragging;
		/// <summary>
		/// Depth taken in Start and written into each drag target.
		/// </summary>
		private float _z;

		private int _startingLayer;

		public override void Start ()
		{
			base.Start ();

			_canStartOverUI = true;
			// A "DragArea" child needs a "DropArea" sibling; without those children, this object's
			// own collider serves as both.
			if (transform.Find("DragArea") != null)
			{
				_dragArea = transform.Find("DragArea").GetComponent<Collider2D>();
				_dropArea = transform.Find("DropArea").GetComponent<Collider2D>();
			}
			else
			{
				Collider2D a = GetComponent<Collider2D>();
				_dragArea = _dropArea = a;	
			}

			// Both colliders become triggers. The kinematic Rigidbody2D added next is not pushed
			// around by physics forces.
			_dragArea.isTrigger = _dropArea.isTrigger = true;

			Rigidbody2D rigidbody2D = gameObject.AddComponent<Rigidbody2D> ();
			rigidbody2D.isKinematic = true;

			//Cache references
			_UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();

			_z = transform.position.z;
		}

		public void ToggleCanDrag(bool enabled)
		{
			_canDrag = enabled;
		}

		public void ToggleSnapToMouse (bool enabled)
		{
			_snapToMouse = enabled;
		}

		#region Input

		/// <summary>
		/// Touch started on screen
		/// </summary>
		/// <param name="tracker">Touch whose position we should check</param>
		public override void HandleInputDown (InputTracker tracker)
		{
			if (!_autoDragging)
			{
				ReleasedOver = false;
				PickedUp = false;
	
				_initialPos = Camera.main.transform.position;
	
				// A separate drop collider is switched off for the hit test so the first raycast
				// hit can only be the drag collider; it is switched back on afterwards.
				if (_dropArea != _dragArea)
				{
					_dropArea.enabled = false;
				}
	
				Vector3 worldPoint = Camera.main.ScreenToWorldPoint(tracker.Position);
				Vector3 hitPos;
				// A touch that misses is still tracked, but nothing moves because _draggingObject
				// stays false.
				if (DidHitObject (_dragArea, worldPoint, out hitPos,true))
				{
					_draggingObject = true;
					_previousPosition = hitPos;
					MoveToUILayer();
					if (ObjectDragged != null) ObjectDragged();
					PickedUp = true;
				}
				
				_dropArea.enabled = true;
	
				//Track the input
				_currentTracker = tracker;
			}
		}

		private void MoveToUILayer ()
		{
			if (MoveToUI)
			{
				_startingLayer = gameObject.layer;
				// Goes through screen space, so the object stays at the same on-screen spot once
				// the UI camera renders it.
				Vector3 worldPoint = _UICamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(transform.position));
				RecursiveSetLayer(gameObject.transform,LayerMask.NameToLayer("UI"));
				transform.position = worldPoint;
			}
		}

		/// <summary>
		/// Sets the layer on tr and all its descendants, depth first.
		/// </summary>
		private void RecursiveSetLayer (Transform tr,int layer)
		{
			tr.gameObject.layer = layer;
			foreach (Transform ch in tr)
			{
				ch.gameObject.layer = layer;
				RecursiveSetLayer(ch,layer);
			}
		}

		private void PutBackInLayer()
		{
			if (MoveToUI)
			{
				// Undoes MoveToUILayer: maps back through screen space into main camera space and
				// restores the layer saved at pick-up.
				Vector3 worldPoint = Camera.main.ScreenToWorldPoint(_UICamera.WorldToScreenPoint(transform.position));
				gameObject.layer = _startingLayer;
				RecursiveSetLayer(gameObject.transform,_startingLayer);
				transform.position = worldPoint;
			}
		}

		public void ForceStartDrag (InputTracker tracker)
		{
			_currentTracker = tracker;
			Vector3 pos = Camera.main.ScreenToWorldPoint(_currentTracker.Position);
			StartDrag(pos);
		}

		public void StartDrag (Vector3 pos)
		{
			_autoDragging = true;
			MoveToUILayer();

			_initialPos = Camera.main.transform.position;
			_draggingObject = true;
			// _previousPosition keeps the original z of pos. So without snapping, the line below
			// changes only z, and x and y follow from the next UpdateLoop.
			_previousPosition = pos;

			pos.z = _z;

			if (_snapToMouse)
			{
				transform.position = pos;
			}
			else
			{
				transform.position -= _previousPosition - pos;
			}

			FollowTarget = pos;
			if (ObjectDragged != null) ObjectDragged();
		}

		public void UpdateDrag (Vector3 position)
		{
			FollowTarget = position;
		}
		
		public override void UpdateLoop ()
		{
			if (_currentTracker != null && !_autoDragging)
			{
				// Touch-driven drags convert the tracked screen point with the main camera, or
				// with the UI camera plus the main camera offset from drag start when MoveToUI is
				// set.
				Vector3 worldSpace = !MoveToUI ?Camera.main.ScreenToWorldPoint(_currentTracker.Position): 
					_UICamera.ScreenToWorldPoint(_currentTracker.Position) + _initialPos;
				UpdateDrag(worldSpace);
			}

			if (_canDrag)
			{
				if (_draggingObject)
				{
					Vector3 viewPos = _UICamera.WorldToViewportPoint(_UICamera.ScreenToWorldPoint(FollowTarget));

					if (LockXAxis)
					{
						FollowTarget.x = _previousPosition.x;
					}
					
					FollowTarget.z = _z;

					if (_snapToMouse)
					{
						transform.position = FollowTarget;
					}
					else
					{
						// Relative move that keeps the grab offset. Example: previous (2, 3) and
						// target (2.5, 3) move the object 0.5 to the right.
						transform.position -= _previousPosition - FollowTarget;
					}
					_previousPosition = FollowTarget;
				}
			}
		}
		
		/// <summary>
		/// Touch ended
		/// </summary>
		/// <param name="tracker">Touch whose position we should check</param>
		public override void HandleInputUp (InputTracker tracker)
		{
			if (!_autoDragging)
			{
				Vector3 realPos = Camera.main.ScreenToWorldPoint(tracker.Position);
				StopDrag(realPos);
			}
		}

		public void StopDrag (Vector3 position)
		{
			// Clearing auto-drag first means the touch handlers work again even if no drag was
			// active.
			_autoDragging = false;
			PickedUp = false;

			if (_draggingObject)
			{
				PutBackInLayer();
				if (ObjectReleased != null) ObjectReleased();
				_draggingObject = false;
			}
			
			// A separate drag collider is switched off so it cannot catch the raycast meant for
			// the drop collider.
			if (_dropArea != _dragArea)
			{
				_dragArea.enabled = false;
			}

			Vector3 hitPos;
			// The hit test runs even when nothing was being dragged, so a touch that merely ends
			// on the drop area also raises InputReleasedOverObject.
			if (DidHitObject (_dropArea, position,out hitPos))
			{
				if (InputReleasedOverObject!=null) InputReleasedOverObject();
				ReleasedOver = true;
			}
			
			_dragArea.enabled = true;
		}

		/// <summary>
		/// Tests the current mouse position against every collider along the ray, not just the
		/// first hit, and turns the drag collider back on whichever way it returns.
		/// </summary>
		public bool CheckIfReleasedOver()
		{
			if (_dropArea != _dragArea)
			{
				_dragArea.enabled = false;
			}

			Vector3 hitPos;
			Vector3 realPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] hits = Physics2D.RaycastAll(realPos,Vector3.forward);
			foreach (RaycastHit2D hit in hits)
			{
				if (hit.collider == _dropArea)
				{
					realPos.z = 0;
					hitPos = !MoveToUI ?realPos: _UICamera.ScreenToWorldPoint(Input.mousePosition) + Camera.main.transform.position;
					hitPos.z = 0;
					
					if (_dragArea != null)
					{
						_dragArea.enabled = true;
					}
					return true;
				}
			}
			
			hitPos = Vector3.zero;
			
			if (_dragArea != null)
			{
				_dragArea.enabled = true;
			}

			return false;
		}
		#endregion

		#region Hit Test
		/// <summary>
		/// hitPos is pos at depth 0, or, when MoveToUI is set, the same screen point read by the UI
		/// camera plus the main camera position.
		/// </summary>
		private bool DidHitObject (Collider2D collider, Vector3 pos,out Vector3 hitPos, bool firstOnly = false)
		{
			// Casts along +z from the point; only the first collider hit is compared.
			RaycastHit2D hit = Physics2D.Raycast(pos,Vector3.forward);
			if (hit.collider == collider)
			{
				pos.z = 0;
				hitPos = !MoveToUI ? pos : _UICamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(pos))+Camera.main.transform.position;
				hitPos.z = 0;
				return true;
			}

			hitPos = Vector3.zero;
			return false;
		}
		#endregion
	}
}
