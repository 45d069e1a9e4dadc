// The game's own namespaces that files import but take nothing from.
namespace monster { }
namespace SafeObject { }
namespace ProtocClass { }
namespace JSONClass { }
namespace GmCommon { }
namespace DeviceUtil { }
namespace GameEntity { }
namespace GameCenter.PVP { }
