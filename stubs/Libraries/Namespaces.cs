// Namespaces that the game's files import without using anything from them: they only have to exist.
namespace RenvoLia { internal static class Namespace { } }
namespace SolsaRel { internal static class Namespace { } }
