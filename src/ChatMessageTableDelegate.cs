/*
 * Draws the chat table. Every row reads the same ChatMessage from the shared data source: the
 * message column gets a vertical stack of text over time, and the two sender columns get initials.
 * Row height is measured separately with System.Drawing at a wrap width of 445, so it must use the
 * same text the cell shows, including the failed-delivery prefix. Cells are reused through
 * MakeView by identifier, and their text and colors are set again on each call so a recycled view
 * keeps nothing from its last row.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Tray_Mac
{
    public class ChatMessageTableDelegate : NSTableViewDelegate
    {
        /// <summary>
        /// MakeView can return a recycled view only if it was given the matching Identifier, which
        /// the views built below set.
        /// </summary>
        const string CellIdentifier = "OwnerCell";
        const string MessageCellIdentifier = "MessageCell";

        /// <summary>
        /// Columns are told apart by Title, not by identifier; any other title gets an owner cell.
        /// </summary>
        const string ColumnTitleMessage = "ColumnMessage";


        ChatMessageDataSource DataSource;
        /// <summary>
        /// meColor marks the local side, otherColor the remote side, errorColor undelivered
        /// messages, and foreColor is the normal text color.
        /// </summary>
        NSColor meColor = NSColor.FromRgb(228, 228, 228);
        NSColor otherColor = NSColor.FromRgb(220, 232, 244);
        NSColor errorColor = NSColor.FromRgb(176, 0, 32);
        NSColor foreColor = NSColor.FromRgb(102, 102, 102);

        /// <summary>
        /// A 1x1 bitmap supplies a Graphics object used only for measuring; measureFont matches the
        /// 13-point Arial of the message field so measured and drawn heights agree.
        /// </summary>
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(1, 1));
        System.Drawing.Font measureFont = new System.Drawing.Font("Arial", 13);

        public ChatMessageTableDelegate()
        {
        }

        public ChatMessageTableDelegate(ChatMessageDataSource datasource)
        {
            DataSource = datasource;
        }

        /// <summary>
        /// Measures the shown text wrapped at width 445 and adds a fixed 18, so text measuring 32
        /// high gives a 50-high row. The prefix must stay identical to the one in GetViewForItem.
        /// </summary>
        public override System.nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            ChatMessage item = DataSource.Messages[(int)row];
            string prefix = item.Delivered ? string.Empty : Localization.LocStr("chat.delivery.failed") + ": ";
            string message = prefix + item.Message;
            return graphics.MeasureString(message, measureFont, 445).Height + 18;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            string identifier = tableColumn.Title == ColumnTitleMessage ? MessageCellIdentifier : CellIdentifier;
            NSView view = tableView.MakeView(identifier, this);
            NSTextField textFieldMessage = null;
            NSTextField textField = null;
            // Nothing to reuse, so build the cell; only on this path are the two text fields
            // already held in locals.
            if (view == null)
            {
                if (tableColumn.Title == ColumnTitleMessage)
                {
                    // Message text sits at the top of the stack and the time at the bottom.
                    view = new NSStackView();
                    NSStackView stackView = view as NSStackView;
                    stackView.Identifier = MessageCellIdentifier;
                    stackView.Orientation = NSUserInterfaceLayoutOrientation.Vertical;

                    textFieldMessage = new NSTextField();
                    textFieldMessage.Font = NSFont.FromFontName("Arial", 13);
                    textFieldMessage.BackgroundColor = NSColor.Clear;
                    textFieldMessage.Bordered = false;
                    textFieldMessage.Selectable = false;
                    textFieldMessage.Editable = false;
                    textFieldMessage.AllowsEditingTextAttributes = true;
                    textFieldMessage.UsesSingleLineMode = false;
                    textFieldMessage.Alignment = NSTextAlignment.Justified;

                    textField = new NSTextField();
                    textField.Font = NSFont.FromFontName("Arial", 10);
                    textField.BackgroundColor = NSColor.Clear;
                    textField.Bordered = false;
                    textField.Selectable = false;
                    textField.Editable = false;
                    textField.AllowsEditingTextAttributes = true;                    
                    textField.Alignment = NSTextAlignment.Right;

                    stackView.AddView(textFieldMessage, NSStackViewGravity.Top);
                    stackView.AddView(textField, NSStackViewGravity.Bottom);

                    stackView.Alignment = NSLayoutAttribute.Width;
                    stackView.Spacing = 0.0f;
                    stackView.Distribution = NSStackViewDistribution.Fill;

                    stackView.SetHuggingPriority(1000.0f, NSLayoutConstraintOrientation.Horizontal);
                } else {
                    // Owner cells are single centered text fields shared by both sender columns.
                    view = new NSTextField();
                    NSTextField textFieldOwner = view as NSTextField;
                    textFieldOwner.Alignment = NSTextAlignment.Center;
                    textFieldOwner.Identifier = CellIdentifier;
                    textFieldOwner.BackgroundColor = NSColor.Clear;
                    textFieldOwner.Bordered = false;
                    textFieldOwner.Selectable = false;
                    textFieldOwner.Editable = false;
                    textFieldOwner.AllowsEditingTextAttributes = true;
                    textFieldOwner.UsesSingleLineMode = false;
                }
            }

            ChatMessage message = DataSource.Messages[(int)row];

            if (tableColumn.Title == ColumnTitleMessage)
            {
                NSStackView stackView = view as NSStackView;
                // On a reused view the locals are still null, so the fields are taken from the
                // stack in the order they were added: message at 0, time at 1.
                if (textFieldMessage == null)
                {
                    textFieldMessage = stackView.Subviews[0] as NSTextField;
				}
				if (textField == null) {
					textField = stackView.Subviews [1] as NSTextField;
				}
                string prefix = message.Delivered ? string.Empty : Localization.LocStr("chat.delivery.failed") + ": ";
                textFieldMessage.StringValue = prefix + message.Message;
                textField.StringValue = message.Time;
                // Only received messages have a non-empty Other, which picks the remote color.
                if (!string.IsNullOrEmpty(message.Other))
                {
                    textFieldMessage.BackgroundColor = otherColor;
                    textField.BackgroundColor = otherColor;
                }
                else
                {
                    textFieldMessage.BackgroundColor = meColor;
                    textField.BackgroundColor = meColor;
                }
                textFieldMessage.TextColor = foreColor;
                textField.TextColor = foreColor;

                // Checked after the side colors, so a failed delivery overrides them with white
                // text on the error color.
                if (!message.Delivered)
                {
                    textFieldMessage.BackgroundColor = errorColor;
                    textField.BackgroundColor = errorColor;
                    textFieldMessage.TextColor = NSColor.White;
                    textField.TextColor = NSColor.White;
                }
            }
            else
            {
                NSTextField textFieldOwner = view as NSTextField;
                // Consecutive rows from the same sender show initials only on the first; if rows 3
                // and 4 both have Other "Ann Lee", row 4's cell stays blank. Row 0 has no previous
                // row to compare.
                bool duplicateOther = row > 0 && DataSource.Messages[(int)row - 1].Other == message.Other;
                bool duplicateMe = row > 0 && DataSource.Messages[(int)row - 1].Me == message.Me;
                // Cleared first, so a duplicate row or a recycled cell from another column ends up
                // blank on white.
                textFieldOwner.StringValue = string.Empty;
                textFieldOwner.BackgroundColor = NSColor.White;
                switch (tableColumn.Title)
                {
                    case "ColumnOther":
                        if (!duplicateOther)
                        {
							textFieldOwner.StringValue = GetShortForm(message.Other);
                            if (!string.IsNullOrEmpty(message.Other))
                            {
                                textFieldOwner.BackgroundColor = otherColor;
                            }
                        }
                        break;
                    case "ColumnMe":
                        if (!duplicateMe)
                        {
                            textFieldOwner.StringValue = GetShortForm(message.Me);
                            if (!string.IsNullOrEmpty(message.Me))
                            {
                                textFieldOwner.BackgroundColor = meColor;
                            }
                        }
                        break;
                }
                textFieldOwner.TextColor = foreColor;
                textFieldOwner.SizeToFit();
            }

            return view;
        }

        /// <summary>
        /// Builds up to two uppercase initials: the first letter plus the first letter after the
        /// first space, or else the second letter. "ann lee" gives "AL", "bob" gives "BO", "x"
        /// gives "X", and null or empty gives "".
        /// </summary>
        string GetShortForm(string userName)
        {
            string shortForm = "";
            if (string.IsNullOrEmpty(userName)) return shortForm;
            userName = userName.ToUpper();
            shortForm = userName[0].ToString();
            if (userName.Contains(" ")) //we have a space, two word name
            {
                // Substring keeps the text from the first space on, and Trim drops spaces on both
                // ends, so "ANN  LEE" still yields L. A name whose only space is trailing leaves
                // an empty rest and one initial.
                userName = userName.Substring(userName.IndexOf(" ", StringComparison.OrdinalIgnoreCase)).Trim();
                if (!string.IsNullOrEmpty(userName))
                    shortForm = shortForm + userName[0];
            }
            else
            {
                if (userName.Length > 1)
                    shortForm = shortForm + userName[1];
            }
            return shortForm;
        }
    }
}
