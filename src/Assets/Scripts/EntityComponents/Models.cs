/*
 * Declares an empty internal class with no members or behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.EntityComponents
{
	class Models
	{
	}
}
