public class UILabel : UnityEngine.MonoBehaviour { }
