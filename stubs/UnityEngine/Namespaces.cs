// Stand-in for Unity's engine (UnityEngine): the UnityEngine.UI, UnityEngine.Audio and UnityEngine.SceneManagement namespaces, imported by the scripts but with no type used. Not Unity's code.
namespace UnityEngine.UI { static class Imported { } }
namespace UnityEngine.Audio { static class Imported { } }
namespace UnityEngine.SceneManagement { static class Imported { } }
