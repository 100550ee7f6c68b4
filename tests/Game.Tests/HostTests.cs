using System.IO;
using UnityEngine;
using Xunit;

public class HostTests : GameTest
{
	[Fact]
	public void BootLoadsDataGivesStarterDeckAndEscapeOpensSettings()
	{
		Boot();
		Assert.Equal( 75, LibraryManager.Instance.arCardInformation.Count );
		Assert.NotEmpty( PlayerManager.Instance.arNormalEnDeck );
		Assert.NotEmpty( PlayerManager.Instance.arLib );
		Assert.Equal( 20, PlayerManager.Instance.arPlayerDeck1.Count );
		Assert.NotNull( ClientManager.Instance );
		Do( "key escape" );
		Assert.NotNull( Find( "SettingsMsgBoxMain(Clone)" ) );
		Do( "quit" );
		Assert.True( Engine.QuitRequested );
		Assert.Empty( Engine.Errors );
	}
}
