// GameSeed 框架的命名空间：游戏脚本会引用，但其中没有任何内容（只需存在）。
// 其上级（GameSeed、GameSeed.Client、GameSeed.Client.Core、GameSeed.Communication、GameSeed.XEngine 等）随之存在。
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
