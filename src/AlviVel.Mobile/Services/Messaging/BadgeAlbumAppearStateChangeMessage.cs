/*
 * Message carrying a BadgeAlbumPageAppearState, set by the constructor and still writable
 * afterwards.
 */
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Messaging
{
	public class BadgeAlbumAppearStateChangeMessage : IMessage
	{
		public BadgeAlbumPageAppearState State { get; set; }

		public BadgeAlbumAppearStateChangeMessage(BadgeAlbumPageAppearState state)
		{
			State = state;
		}


	}
}
