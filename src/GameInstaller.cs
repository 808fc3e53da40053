using UnityEngine;
using Zenject;

/// <summary>
/// Binds the Game scene's LevelLoader and UIManager for the [Inject] fields of GameController and
/// GamePlayManager.
/// </summary>
public class GameInstaller : MonoInstaller
{
	[SerializeField]
	private LevelLoader levelLoader;

	[SerializeField]
	private UIManager uiManager;

	public override void InstallBindings()
	{
		Container.BindInstance(levelLoader);
		Container.BindInstance(uiManager);
	}
}
