/*
 * Declares an empty class with a parameterless constructor and no behaviour.
 */
using UnityEngine;

namespace LORVIVIO.Economy
{
	public class Localization
	{
		public Localization()
		{
		}
	}


}
