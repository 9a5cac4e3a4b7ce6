/*
 * Registers in Awake and unregisters in OnDestroy, using the service reference kept from Awake so
 * teardown reaches the same instance.
 */
using UnityEngine;

/// <summary>把所在 GameObject 注册到 GameService，之后 GameService 按键把每个服务器命令与事件发给它。</summary>
public class GameCMDListener : MonoBehaviour
{
    private GameService _Service;

    void Awake()
    {
        _Service = GameService.Instance;
        _Service.AddCMDListener(this);
    }

    void OnDestroy()
    {
        // 全部销毁期间不新建 GameService
        if (_Service != null)
        {
            _Service.RemoveCMDListener(this);
        }
    }
}
