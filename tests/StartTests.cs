/*
 * Checks that the shown splash window has a single picture with an image and a single label
 * containing CoreTools.FullVersion.
 */
using System.Linq;
using System.Windows.Forms;
using Mirivio.Tools;
using Xunit;

namespace ZendeLor.Tests
{
	public class StartTests : TestBase
	{
		[Fact]
		public void SplashShowsPictureAndVersion()
		{
			using (var splash = new SplashForm())
			{
				splash.Show();
				Assert.NotNull(splash.Controls.OfType<PictureBox>().Single().Image);
				Assert.Contains(CoreTools.FullVersion, splash.Controls.OfType<Label>().Single().Text);
			}
		}
	}
}
