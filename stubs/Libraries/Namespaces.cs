// Namespaces that the game's files import without using anything from them: they only have to exist.
namespace RenvoLia { internal static class Namespace { } }
namespace SolsaRel { internal static class Namespace { } }
namespace SagoDebug { internal static class Namespace { } }
namespace SagoCoroutine { internal static class Namespace { } }
namespace UGameTools { internal static class Namespace { } }
namespace SagoXml { internal static class Namespace { } }
namespace SagoTiles { internal static class Namespace { } }
namespace SagoSlider { internal static class Namespace { } }
namespace SagoAttributes { internal static class Namespace { } }
namespace PixelPerfect { internal static class Namespace { } }
