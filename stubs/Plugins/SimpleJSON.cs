// Stand-in for SimpleJSON: JSON nodes handed on to System.Text.Json.Nodes. Not the plug-in's code; written from the game's calls.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		protected JsonNode _node;

		protected JSONNode(JsonNode _jsonNode)
		{
			_node = _jsonNode;
		}

		public JSONNode this[string _sKey]
		{
			set
			{
				_node[_sKey] = value == null || value._node == null ? null : value._node.DeepClone();
			}
		}

		public static implicit operator JSONNode(string _sValue)
		{
			return new JSONNode(JsonValue.Create(_sValue));
		}

		public override string ToString()
		{
			return _node == null ? "null" : _node.ToJsonString();
		}
	}

	public class JSONClass : JSONNode
	{
		public JSONClass() : base(new JsonObject())
		{
		}
	}
}
