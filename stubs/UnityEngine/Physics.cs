// Stand-in for Unity's engine (UnityEngine): colliders (no physics is simulated). Not Unity's code; written from the game's calls.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider { }
}
