// First launch and save.
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	[Fact]
	public void FirstLaunchWritesDefaultsAndAChangeSurvivesARelaunch()
	{
		// On a first launch the defaults are created: 10 energy (crayonNum), firstLogin 1, and the
		// BASE and CHR_DEFAUT keys already present in PlayerPrefs.
		UserData ud = Launch();
		Assert.Equal(10, ud.baseData.crayonNum);
		Assert.Equal(1, ud.baseData.firstLogin);
		Assert.True(PlayerPrefs.HasKey("BASE"));
		Assert.True(PlayerPrefs.HasKey("CHR_DEFAUT"));

		ud.baseData.coinNum = 1234;
		// RefreshBase stores the changed coin count, and Relaunch reads the save back, which is
		// how the 1234 is checked.
		ud.RefreshBase();
		ud = Relaunch();

		Assert.Equal(1234, ud.baseData.coinNum);
		Assert.NotNull(ud.FindCharacter(PlayerCharacter.CHR_DEFAULT));
	}

	[Fact]
	public void ASaveStoredUnderAnotherDeviceIsWiped()
	{
		UserData ud = Launch();
		ud.baseData.coinNum = 99;
		ud.RefreshBase();
		// Overwriting IDENTIFIER makes the stored save belong to another device; on relaunch the
		// coins are back to 0 and the key holds this device's GetIdentifier value again.
		PlayerPrefs.SetString("IDENTIFIER", "another-device");

		ud = Relaunch();

		Assert.Equal(0, ud.baseData.coinNum);
		Assert.Equal(GlobalFunctions.GetIdentifier(), PlayerPrefs.GetString("IDENTIFIER"));
	}
}
