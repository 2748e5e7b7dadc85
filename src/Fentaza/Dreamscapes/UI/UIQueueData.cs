/*
 * Holds one queued UI step: a UI state change, an environment state change or any other action,
 * with its kind set by the constructor used. It also holds optional callbacks to run before and at
 * dequeue, and a null callback is skipped.
 */
using System;
using UnityEngine;

namespace Fentaza.Dreamscapes.UI
{
	public class UIQueueData
	{
		public EnumButtonBehavior enumButtonBehaviour;
		public EnumState enumState;
		public Environment.EnvironmentStates environmentState;
		public UIQueueType uiQueueType;
		public Action actionOnBeforeDequeue;
		public Action actionOnDequeue;

		public UIQueueData()
		{
			this.uiQueueType = UIQueueType.OTHER;
		}

		public UIQueueData(EnumButtonBehavior enumButtonBehaviour, EnumState enumState)
		{
			this.enumButtonBehaviour = enumButtonBehaviour;
			this.enumState = enumState;
			this.uiQueueType = UIQueueType.UI;
		}

		public UIQueueData(Environment.EnvironmentStates environmentState)
		{
			this.environmentState = environmentState;
			this.uiQueueType = UIQueueType.ENVIRONMENT;
		}

		/// <summary>
		/// Replaces both callbacks at once; either one may be null.
		/// </summary>
		public void SetDequeueAction(Action beforeDequeue, Action afterDequeue)
		{
			actionOnBeforeDequeue = beforeDequeue;
			actionOnDequeue = afterDequeue;
		}

		public void ExecuteBeforeDequeueAction()
		{
			if(actionOnBeforeDequeue != null)
			{
				actionOnBeforeDequeue();
			}
		}

		public void ExecuteDequeueAction()
		{
			if(actionOnDequeue != null)
			{
				actionOnDequeue();
			}
		}
	}
}
