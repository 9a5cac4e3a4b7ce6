// Stand-in for Umeng's MobclickAgent analytics component: the game only adds it; nothing is reported.
using UnityEngine;

public class MobclickAgent : MonoBehaviour
{
}
