// Stand-in for Unity's engine (UnityEngine): the UnityEngine.UI and UnityEngine.Audio namespaces, imported by the scripts but with no type used. Not Unity's code.
namespace UnityEngine.UI { static class Imported { } }
namespace UnityEngine.Audio { static class Imported { } }
