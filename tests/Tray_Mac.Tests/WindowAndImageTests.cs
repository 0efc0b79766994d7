/*
 * Tests that the user message window shows a message, clears it and closes from its button, that
 * the support request window comes from its nib, and that icons and bitmaps become NSImages.
 */
using System.Drawing;
using AlveNix.Cag.Core.Agent;
using Xunit;

namespace Tray_Mac.Tests
{
	public class WindowAndImageTests
	{
		[Fact]
		public void UserMessageWindowShowsTheMessageAndCloses()
		{
			var window = new UserMessageWindow();
			var view = (UserMessageView)window.ContentView;
			var closed = false;
			window.WillClose += (sender, e) => closed = true;

			window.ProcessMessage(new UserMessage { Subject = "Update", Message = "Please restart" });
			Assert.Equal("Update", view.SubjectTextField.StringValue);
			Assert.Equal("Please restart", view.MessageTextView.Value);
			Assert.Equal("Message: Update", window.Title);

			// A message with a null Subject and Message leaves both fields empty, not null.
			window.ProcessMessage(new UserMessage());
			Assert.Equal(string.Empty, view.SubjectTextField.StringValue);
			Assert.Equal(string.Empty, view.MessageTextView.Value);

			view.CloseButton.PerformClick(null);
			Assert.True(closed);
		}

		[Fact]
		public void SupportRequestWindowLoadsFromItsNib()
		{
			Assert.IsType<SupportRequestWindow>(new SupportRequestWindowController().Window);
		}

		[Fact]
		public void ImagesBecomeNSImagesOfTheirSize()
		{
			var icon = ImageManipulation.IconToNSImage(SystemIcons.Application);
			var image = ImageManipulation.ImageToNSImage(new Bitmap(300, 200));

			Assert.Equal((16f, 16f), ((float)icon.Size.Width, (float)icon.Size.Height));
			// A 300 by 200 bitmap is expected back 176 square, and null input gives null.
			Assert.Equal((176f, 176f), ((float)image.Size.Width, (float)image.Size.Height));
			Assert.Null(ImageManipulation.IconToNSImage(null));
			Assert.Null(ImageManipulation.ImageToNSImage(null));
		}
	}
}
