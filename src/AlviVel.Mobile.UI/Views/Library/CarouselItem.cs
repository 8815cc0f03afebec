/*
 * Holds one carousel entry's heading, image source, text and optional navigation link, with value
 * equality over all four fields.
 */
using System;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Views.Library
{
	public class CarouselItem
	{
		public CarouselItem(string heading, string imageSource, string content, Maybe<string> navigationLink) : this(heading, imageSource, content) 
		{
			NavigationLink = navigationLink;
		}

		public CarouselItem(string heading, string imageSource, string content)
		{
			Heading = heading;
			ImageSource = imageSource;
			Content = content;
			// Defaults to Nothing so the three-argument constructor leaves no null link; the
			// four-argument constructor overwrites it afterwards.
			NavigationLink = Maybe<string>.Nothing;
		}

		public string Heading { get; set; }

		public string ImageSource { get; set; }

		public string Content { get; set; }

		public Maybe<string> NavigationLink { get; set; }

		protected bool Equals(CarouselItem other)
		{
			return Heading == other.Heading && ImageSource == other.ImageSource && Content == other.Content && Equals(NavigationLink, other.NavigationLink);
		}

		public override bool Equals(object obj)
		{
			if (obj is null) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Exact type match, so an instance of a derived type never equals a base instance even
			// with matching fields.
			if (obj.GetType() != this.GetType()) return false;
			return Equals((CarouselItem) obj);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(Heading, ImageSource, Content, NavigationLink);
		}
	}
}
