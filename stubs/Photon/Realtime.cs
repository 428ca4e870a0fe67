// Stand-in for Photon Realtime (Photon.Realtime): src only imports the namespace, so it just has to exist.
namespace Photon.Realtime { internal static class RealtimePlaceholder { } }
