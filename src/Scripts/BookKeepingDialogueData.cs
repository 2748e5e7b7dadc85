/*
 * Holds a dialogue id and its actor ids, initialised to an empty string and an empty list so
 * readers need no null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
	public class BookKeepingDialogueData
	{
        public string dialogueId;
		public List<string> actorIdList;
		
		public BookKeepingDialogueData()
		{
		    Init();
		}
		
		private void Init()
		{
            dialogueId = String.Empty;
            actorIdList = new List<string>();
		}
	}
}
