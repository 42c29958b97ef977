using Start;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void bootWakesThePersistentObjectsWithAFreshState()
		{
			Boot.start();
			Assert.NotNull(SettingsHandler.instance);
			Assert.NotNull(Save.SaveHandler.instance);
			Assert.NotNull(GameHandler.instance);
			Assert.NotNull(TransitionHandler.instance);
			Assert.NotNull(Audio.AudioHandler.instance);
			Assert.NotNull(BraleRo.BraleRoHandler.instance);
			Assert.False(GameHandler.State.current_lead.is_some);
		}
	}
}
