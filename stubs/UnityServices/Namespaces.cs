// Stand-in for Unity Ads (UnityEngine.Advertisements), UnityEngine.Networking and
// UnityEngine.Events: src/ only names them in using directives.
namespace UnityEngine.Advertisements { }
namespace UnityEngine.Networking { }
namespace UnityEngine.Events { }
