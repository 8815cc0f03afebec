/*
 * Turns a dog name and referral code into a text share request whose link combines the configured
 * base URL with a fixed relative path. It adds both values as query parameters, plus a third
 * computed by the injected hasher from those same two values. The request is built fresh on each
 * call, with no state beyond the injected dependencies.
 */
using AlviVel.Common.Cryptography;
using AlviVel.Common.Cryptography.HashRequest;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Sharing;
using AlviVel.Mobile.UI.Services.UI.Mvvm;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Sdk;
using Xamarin.Essentials;
using System;
using Uri = System.Uri;

namespace AlviVel.Mobile.UI.Services.Sharing
{
    /// <summary>
    /// Builds share requests for referral codes, with a link whose parameters are signed.
    /// </summary>
    public class ShareRequestCreator : IShareRequestCreator
    {
        private readonly IConfig _config;
        private readonly PublicLinkHmacHasher _publicLinkHmacHasher;

        /// <summary>
        /// Resolved against the base URL, so a base whose last path segment lacks a trailing slash
        /// has that segment replaced.
        /// </summary>
        private const string ReferralCodePath = "Share/Invitation";

        public ShareRequestCreator(
            IConfig config,
            PublicLinkHmacHasher publicLinkHmacHasher)
        {
            _config = config;
            _publicLinkHmacHasher = publicLinkHmacHasher;
        }

        public ShareTextRequest ReferralCodeRequest(string dogName, string referralCode)
        {
            // Title and Subject share one resource string, and AbsoluteUri returns the escaped
            // link text.
            return new ShareTextRequest
            {
                Title = Resources.DogsResources.ShareReferralCodeTitle,
                Subject = Resources.DogsResources.ShareReferralCodeTitle,
                Text = Resources.DogsResources.ShareReferralCodeMessage,
                Uri = new UrlBuilder(new Uri(_config.AlviVelLifeBaseUrl), new Uri(ReferralCodePath, UriKind.Relative))
                    .WithParameter("dogName", dogName)
                    .WithParameter("referralCode", referralCode)
                    .WithParameter("refParam", _publicLinkHmacHasher.GetHash(new ShareReferralCodeHashRequest(referralCode, dogName)))
                    .Build().AbsoluteUri
            };
        }
    }
}
