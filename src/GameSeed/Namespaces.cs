// Namespaces of the GameSeed framework that the game's scripts import but that supply them nothing (they only have to exist).
// Their parents (GameSeed, GameSeed.Client, GameSeed.Client.Core, GameSeed.Communication, GameSeed.XEngine, ...) exist through them.
namespace GameSeed.Chassis.Graphic.GUI.NGUI { }
namespace GameSeed.Client.Core.UIController { }
namespace GameSeed.Collections { }
namespace GameSeed.Communication.Client { }
namespace GameSeed.Communication.Core { }
namespace GameSeed.Extend { }
namespace GameSeed.Framework { }
namespace GameSeed.Information { }
namespace GameSeed.UI { }
namespace GameSeed.XEngine.Component { }
namespace GameSeed.XEngine.Statistics { }
namespace GSS { }
namespace ZClient.Core.Resource { }
