/*
 * Holds a mutable marketing message with a title, text, image, optional link and display position.
 * The three string properties must each be set before they are read.
 */
using System;
using AlviVel.Maybe;

namespace AlviVel.Common.DataTransferObjects
{
    public class MarketingMessage
    {
        private string _title;
        private string _text;
        private string _image;

        /// <summary>
        /// The setter rejects null with ArgumentNullException, and the getter throws
        /// InvalidOperationException until a value has been set. Text and Image follow the same
        /// pattern.
        /// </summary>
        public string Title
        {
            get => _title ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransferObjects.MarketingMessage::Title()' is null.");
            set => _title = value ?? throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.DataTransferObjects.MarketingMessage::Title()' to null.");
        }

        public string Text
        {
            get => _text ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransferObjects.MarketingMessage::Text()' is null.");
            set => _text = value ?? throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.DataTransferObjects.MarketingMessage::Text()' to null.");
        }

        public string Image
        {
            get => _image ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransferObjects.MarketingMessage::Image()' is null.");
            set => _image = value ?? throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.DataTransferObjects.MarketingMessage::Image()' to null.");
        }

        /// <summary>
        /// MarketingLink and DisplayOrder have no checks, and DisplayOrder accepts any int.
        /// </summary>
        public Maybe<string> MarketingLink { get; set; }

        public int DisplayOrder { get; set; }
    }
}
