/*
 * Keeps a fixed pool of drag slots, each holding the dragged transform, finger ID and recent
 * positions and times. A slot is free while its ID is badFingerId; setNewTouch fills the first
 * free slot, removeTouch frees the slot holding a given ID, and findWithId returns the slot for an
 * ID or null. numDraggingObjects counts filled slots and hasRoom compares it with the pool size.
 */
using UnityEngine;

public class ObjectDragList
{
	public ObjectDragList.TouchInfo[] dragList;

	public int maxTouchCount;

	public int numDraggingObjects;

	public const int badFingerId = -1;

	public const int fingerIdMouse = -2;

	public bool hasRoom
	{
		get
		{
			return this.numDraggingObjects < this.maxTouchCount;
		}
	}

	public ObjectDragList(int maxTouchCount)
	{
		this.maxTouchCount = maxTouchCount;
		this.dragList = new ObjectDragList.TouchInfo[maxTouchCount];
		for (int i = 0; i < maxTouchCount; i++)
		{
			// Slots are created once and reused; since TouchInfo is a class, the loops below
			// change the array's entries through the local variable.
			this.dragList[i] = new ObjectDragList.TouchInfo(null, badFingerId, 0f, Vector3.zero);
		}
	}

	public void setNewTouch(Transform target, int fingerId, Vector3 startPos)
	{
		// An existing mouse entry is always released before a slot is filled, so a mouse drag
		// cannot sit alongside a new touch, wherever it sits.
		this.removeTouch(fingerIdMouse);
		for (int i = 0; i < this.maxTouchCount; i++)
		{
			ObjectDragList.TouchInfo touchInfo = this.dragList[i];
			if (touchInfo.touchId == fingerIdMouse)
			{
				this.removeTouch(fingerIdMouse);
			}
			// If every slot is taken the touch is dropped and the count stays unchanged.
			if (touchInfo.touchId == badFingerId)
			{
				touchInfo.target = target;
				touchInfo.touchId = fingerId;
				touchInfo.lastPos = startPos;
				touchInfo.timeLast = Time.unscaledTime;
				touchInfo.timeLastLast = Time.unscaledTime;
				touchInfo.startPos = startPos;
				this.numDraggingObjects++;
				return;
			}
		}
	}

	public void removeTouch(int fingerId)
	{
		for (int i = 0; i < this.maxTouchCount; i++)
		{
			ObjectDragList.TouchInfo touchInfo = this.dragList[i];
			if (touchInfo.touchId == fingerId)
			{
				touchInfo.reset();
				this.numDraggingObjects--;
				return;
			}
		}
	}

	public ObjectDragList.TouchInfo findWithId(int fingerId)
	{
		for (int i = 0; i < this.maxTouchCount; i++)
		{
			ObjectDragList.TouchInfo touchInfo = this.dragList[i];
			if (touchInfo.touchId == fingerId)
			{
				return touchInfo;
			}
		}
		return null;
	}

	public class TouchInfo
	{
		public Transform target;

		public int touchId;

		public float timeLast;

		public float timeLastLast;

		public Vector3 lastPos;

		public Vector3 startPos;

		public TouchInfo(Transform target, int touchId, float timeBegin, Vector3 lastPos)
		{
			this.target = target;
			this.touchId = touchId;
			this.timeLast = timeBegin;
			this.timeLastLast = timeBegin;
			this.lastPos = lastPos;
			this.startPos = lastPos;
		}

		/// <summary>
		/// Only the target and ID are cleared; times and positions keep their last values until the
		/// slot is filled again.
		/// </summary>
		public void reset()
		{
			this.target = null;
			this.touchId = badFingerId;
		}
	}
}
