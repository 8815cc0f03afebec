

/*
 * Names the appearance and visibility states of the badge album page.
 */
namespace AlviVel.Mobile.Messaging
{
	public enum BadgeAlbumPageAppearState
	{
    Appearing,
    Disappearing,
    Appeared,
    OnAppearing,
    Visible,
    NotVisible
	}
}
