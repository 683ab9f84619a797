// Stand-in: namespaces the game imports but never calls into (DOTween, EasyMotion2D, Smart
// Localization, Timeline, UniRx.Triggers, Easy Mobile). Compiled with the game itself.
namespace DG.Tweening { }
namespace EasyMotion2D { }
namespace SmartLocalization { }
namespace UnityEngine.Timeline { }
namespace UniRx.Triggers { }
namespace EasyMobile { }
