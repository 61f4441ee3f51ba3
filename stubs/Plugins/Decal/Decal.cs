// Stand-in for the sycoforge Easy Decal plug-in: src only imports the namespaces ch.sycoforge.Decal and
// ch.sycoforge.Decal.Projectors.Geometry, so they are declared and left empty.
namespace ch.sycoforge.Decal { internal static class NamespaceAnchor { } }
namespace ch.sycoforge.Decal.Projectors.Geometry { internal static class NamespaceAnchor { } }
