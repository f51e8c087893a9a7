/*
 * Holds path transforms and hands out a fresh list copy on each read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Games.FruitNinja
{
	public class FruitNinjaCupPath : MonoBehaviour
	{
		[SerializeField]
		private List<Transform> _fruitPartsPath;

		public List<Transform> FruitPartsPath { get { return _fruitPartsPath.Select(obj => obj).ToList(); } }
	}
}
