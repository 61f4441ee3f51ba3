// Stand-in for the I2 Localization plug-in: src only imports the namespace I2.Loc, so it is declared and left empty.
namespace I2.Loc { internal static class NamespaceAnchor { } }
