/*
 * Holds one ChangeDecorationData, created in the constructor so the field is not null after
 * construction.
 */
using UnityEngine;

namespace Fentaza.Dreamscapes
{
	public class BookKeepingDecorationData
	{
		public ChangeDecorationData changeDecorationData;
		
		public BookKeepingDecorationData()
		{
		    Init();
		}
		
		private void Init()
		{
			changeDecorationData = new ChangeDecorationData();
		}
	}
}
