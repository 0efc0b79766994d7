/*
 * Tests of the chat window, driven through ChatWindowController on the stub AppKit: messages go in
 * through ProcessChatMessage or the window's MessageSentResponse, and the tests read back the
 * cells built by the table's last ReloadData. xUnit makes a new class instance for each test, so
 * each test starts with a fresh controller and window. Views are found by walking Subviews depth
 * first; table cells are not among them in the stub, so they are read with GetView instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AlveNix.Cag.Core.Agent;
using AppKit;
using Xunit;

namespace Tray_Mac.Tests
{
	public class ChatWindowTests
	{
		readonly ChatWindowController controller = new ChatWindowController();

		/// <summary>
		/// Pre-order search: the view itself wins, then each subview's subtree in turn, so the
		/// first match in the tree is returned, or null when there is none.
		/// </summary>
		static T Find<T>(NSView view) where T : NSView
		{
			return view as T ?? view.Subviews.Select(Find<T>).FirstOrDefault(found => found != null);
		}

		NSTableView Table => Find<NSTableView>(controller.Window.ContentView);

		// Columns in the XIB's order: 0 ColumnOther, 1 ColumnMessage, 2 ColumnMe.
		NSTextField Cell(int column, int row) => (NSTextField)Table.GetView(column, row, false);

		NSTextField MessageText(int row) => (NSTextField)Table.GetView(1, row, false).Subviews[0];

		NSTextField MessageTime(int row) => (NSTextField)Table.GetView(1, row, false).Subviews[1];

		/// <summary>
		/// Reads rows 0 to 3 only; GetView on the stub throws for a row the table does not have, so
		/// this suits only the test that adds exactly four messages.
		/// </summary>
		IEnumerable<string> Column(Func<int, NSTextField> cell) => Enumerable.Range(0, 4).Select(row => cell(row).StringValue);

		[Fact]
		public void RowsShowTextTimeInitialsTintsAndTitle()
		{
			var date = new DateTime(2026, 12, 13, 9, 30, 0);
			// The unqualified ChatMessage is not the Core type, which has no constructor with
			// arguments; the Core one is written out in full below.
			controller.ProcessChatMessage(new ChatMessage("ann lee", "hello", "", "10:00", true));
			var firstCell = MessageText(0);
			controller.ProcessChatMessage(new ChatMessage("ann lee", "again", "", "10:01", true));
			// After the second message the table is loaded again and row 0 gets back the same text
			// field, so cells are reused by Identifier, not made anew.
			Assert.Same(firstCell, MessageText(0));
			controller.Window.MessageSentResponse(new ChatMessageState {
				Message = new AlveNix.Cag.Core.Agent.ChatMessage { UserName = "max", Text = "mine" },
				Mine = true, Delivered = true, Date = date
			});
			controller.Window.MessageSentResponse(new ChatMessageState {
				Message = new AlveNix.Cag.Core.Agent.ChatMessage { UserName = "x", Text = "theirs" },
				Delivered = true, Date = date
			});

			Assert.Equal(new[] { "hello", "again", "mine", "theirs" }, Column(MessageText));
			Assert.Equal(new[] { "10:00", "10:01", date.ToShortTimeString(), date.ToShortTimeString() }, Column(MessageTime));
			// Initials show once per run of one sender: "ann lee" gives AL on row 0 and nothing on
			// row 1. Others' initials go in column 0 and Mine ones in column 2, where "max" gives
			// MA.
			Assert.Equal(new[] { "AL", "", "", "X" }, Column(row => Cell(0, row)));
			Assert.Equal(new[] { "", "", "MA", "" }, Column(row => Cell(2, row)));
			Assert.Equal(NSColor.FromRgb(220, 232, 244), MessageText(0).BackgroundColor);
			Assert.Equal(NSColor.FromRgb(220, 232, 244), Cell(0, 0).BackgroundColor);
			Assert.Equal(NSColor.FromRgb(228, 228, 228), MessageTime(2).BackgroundColor);
			Assert.Equal(NSColor.FromRgb(228, 228, 228), Cell(2, 2).BackgroundColor);
			// The title names x, the later of the two other senders, not ann lee.
			Assert.Equal("Chat with x", controller.Window.Title);
		}

		[Fact]
		public void UndeliveredRowIsRedWithThePrefixAndMeasuredWithIt()
		{
			var font = new Font("Arial", 13);
			var graphics = Graphics.FromImage(new Bitmap(1, 1));
			// Predicts the row height: the text measured in 13-point Arial at a width of 445, plus
			// 18.
			Func<string, float> height = text => graphics.MeasureString(text, font, 445).Height + 18;
			// A text that fits one line alone and wraps once the prefix stands before it.
			var message = "lost";
			// Adds " lost" until the prefix changes the measured height, so the last assertion
			// fails if the row is measured without the prefix.
			while (height(message) == height("Delivery failed: " + message))
				message += " lost";

			controller.ProcessChatMessage(new ChatMessage("", message, "me", "10:02", false));

			Assert.Equal("Delivery failed: " + message, MessageText(0).StringValue);
			Assert.Equal(NSColor.FromRgb(176, 0, 32), MessageText(0).BackgroundColor);
			Assert.Equal(NSColor.White, MessageTime(0).TextColor);
			Assert.Equal(height("Delivery failed: " + message), (float)((NSTableViewDelegate)Table.Delegate).GetRowHeight(Table, 0));
		}

		[Fact]
		public void ButtonAndReturnSendTheTextAndEmptyTheBox()
		{
			var sent = new List<ChatArgs>();
			controller.Window.MessageSent += (sender, e) => sent.Add(e);
			// The first text field in the tree is the entry box, because the table's cells are not
			// in Subviews.
			var box = Find<NSTextField>(controller.Window.ContentView);
			var before = DateTime.Now;

			box.StringValue = "hi";
			Find<NSButton>(controller.Window.ContentView).PerformClick(null);
			Assert.Equal(string.Empty, box.StringValue);
			box.StringValue = "again";
			// The second end of editing finds the box already empty and must send nothing; the
			// count of two below checks this.
			box.DidEndEditing(null);
			box.DidEndEditing(null);

			Assert.Equal(new[] { "hi", "again" }, sent.Select(e => e.MessageState.Message.Text));
			Assert.All(sent, e => {
				Assert.Equal(MessageMode.Chat, e.Mode);
				Assert.True(e.MessageState.Mine);
				Assert.InRange(e.MessageState.Date, before, DateTime.Now);
			});
			Assert.Equal(string.Empty, box.StringValue);
		}

		[Fact]
		public void LocStrReadsBaseLprojThenGivesTheKey()
		{
			Assert.Equal("Send", Find<NSButton>(controller.Window.ContentView).Title);
			// A key with no entry comes back unchanged.
			Assert.Equal("no.such.key", Localization.LocStr("no.such.key"));
		}
	}
}
