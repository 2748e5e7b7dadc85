/*
 * Unity component that runs the injected board-setup system once in Start and then the injected
 * running system on every frame in Update.
 */
using UnityEngine;
using Zenject;

public class TileController : MonoBehaviour
{
    [Inject]
    private MatchThreeBoardIniatorSystem matchThreeBoardIniatorSystem;

    [Inject]
    private MatchThreeRunningSystem matchThreeRunningSystem;

	public TileController ()
	{

	}

	void Start ()
	{
        InitSystems();
	}

    void Update()
    {
        matchThreeRunningSystem.Execute();
    }

    private void InitSystems()
    {
        matchThreeBoardIniatorSystem.Execute();
    }
}
