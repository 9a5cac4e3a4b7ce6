using UnityEngine;

/// <summary>Registers its GameObject with GameService, which then sends it every server command and event by key.</summary>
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
        // no new GameService while everything is being destroyed
        if (_Service != null)
        {
            _Service.RemoveCMDListener(this);
        }
    }
}
