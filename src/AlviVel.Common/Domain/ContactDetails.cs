/*
 * Holds a person's contact data as an immutable value: a required email plus an optional mobile
 * number and an optional address, each wrapped in Maybe. Json.NET also calls the constructor when
 * deserialising, so the same null checks run on incoming JSON.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain
{
  public class ContactDetails
  {
    private readonly Email email;
    private readonly Maybe<PhoneNumber> mobileNumber;
    private readonly Maybe<Address> address;

    /// <summary>
    /// Json.NET binds JSON properties to these parameters by name, and a value that arrives as null
    /// stops deserialisation with ArgumentNullException. An absent number or address has to come
    /// through as an empty Maybe, not as null.
    /// </summary>
    [JsonConstructor]
    public ContactDetails(Email email, Maybe<PhoneNumber> mobileNumber, Maybe<Address> address)
    {
      if (email == null) throw new ArgumentNullException(nameof(email), "[NullGuard] email is null.");
      if (mobileNumber == null) throw new ArgumentNullException(nameof(mobileNumber), "[NullGuard] mobileNumber is null.");
      if (address == null) throw new ArgumentNullException(nameof(address), "[NullGuard] address is null.");

      this.email = email;
      this.mobileNumber = mobileNumber;
      this.address = address;
    }

    public Email Email => email ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Email AlviVel.Common.Domain.ContactDetails::Email()' is null.");

    public Maybe<PhoneNumber> MobileNumber => mobileNumber ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.PhoneNumber> AlviVel.Common.Domain.ContactDetails::MobileNumber()' is null.");
    public Maybe<Address> Address => address ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Address> AlviVel.Common.Domain.ContactDetails::Address()' is null.");
  }
}
