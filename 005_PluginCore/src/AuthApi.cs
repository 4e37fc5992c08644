/*
 * Wraps the user service for sign-in, session and account calls, each going through the
 * ApplicationContext returned by ServiceLocator2.gdg(). Password-based paths first read a salt and
 * hash count for the login, then hash the password with iterated SHA-256 in ComputePasswordHash.
 * The composed StoredValue serves as the token for FetchUser, while the bare Digest feeds session
 * inputs. CreateSession also binds every input code to a random six-digit attempt number that is
 * sent with the request. Three known service error codes become specific exception types, and any
 * other failure is rethrown as AuthServiceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using NordeBex.ClientLib.UserService;

internal sealed partial class AuthApi
{
	/// <summary>
	/// Flat copy of a service user together with the token that was used to obtain it.
	/// </summary>
	public sealed class UserRecord
	{
		public string Token;

		public int Id;

		public string Email;

		public string Login;

		public string Guid;

		public DateTime Created;

		public DateTime Changed;

		public string FirstName;

		public string LastName;

		public string Phone;

		public string Company;

		public string Language;

		public bool Newsletter;

		public bool IsActive;

		/// <summary>
		/// Token comes from the caller rather than from the ViewUser; every other field is copied
		/// one to one.
		/// </summary>
		internal static UserRecord FromViewUser(ViewUser user, string token)
		{
			UserRecord result = new UserRecord
			{
				Token = token,
				Id = user.ID,
				Guid = user.Guid,
				Email = user.EMail,
				Login = user.Login,
				Created = user.Created,
				Changed = user.Changed,
				FirstName = user.FirstName,
				LastName = user.LastName,
				Company = user.Company,
				Phone = user.Phone
			};
			result.Language = user.Language;
			result.Newsletter = user.Newsletter;
			result.IsActive = user.IsActive;
			return result;
		}
	}

	/// <summary>
	/// Two forms of one password hash: Digest is the bare salted hash, and StoredValue prefixes it
	/// with the user name (and the secondary name when present), joined by a fixed separator.
	/// </summary>
	private sealed class PasswordHashResult
	{
		public string StoredValue;

		public string Digest;
	}

	public static void SetServiceAddress(string address)
	{
		ServiceLocator2.gde = address;
	}

	public static void RevokeSession(string token)
	{
		ServiceLocator2.gdg().ecp(token);
	}

	public static void ChangePassword(string token, string password)
	{
		ServiceLocator2.gdg().ecq(token, password);
	}

	public static string BuildPasswordHash(string login, string password)
	{
		ApplicationContext context = ServiceLocator2.gdg();
		return ComputePasswordHash(context, login, password).StoredValue;
	}

	/// <summary>
	/// Catches any failure from the lookup or the mapping. The three known service error codes
	/// become InvalidCredentialsException, PasswordResetRequiredException or
	/// UnverifiedAccountException; everything else, including non-API errors, is wrapped in
	/// AuthServiceException with the original as inner exception.
	/// </summary>
	private static UserRecord FetchUser(ApplicationContext context, string token)
	{
		try
		{
			return UserRecord.FromViewUser(context.ebx(token).User, token);
		}
		catch (Exception ex)
		{
			if (ex is ApplicationContextBase.ApiException)
			{
				string errorCode = ((ApplicationContextBase.ApiException)ex).hwn;
				if (errorCode == StringTable.cxg(-417473576))
				{
					throw new InvalidCredentialsException(StringTable.cxg(-417473789));
				}
				if (errorCode == StringTable.cxg(-417473750))
				{
					throw new PasswordResetRequiredException(StringTable.cxg(-417473684));
				}
				if (errorCode == StringTable.cxg(-417473738))
				{
					throw new UnverifiedAccountException(StringTable.cxg(-417473669));
				}
			}
			throw new AuthServiceException(ex.Message, ex);
		}
	}

	/// <summary>
	/// FetchUser receives the composed StoredValue as the token, not the bare digest, and the
	/// returned record carries that same string in Token.
	/// </summary>
	public static UserRecord FetchUserByCredentials(string login, string password)
	{
		ApplicationContext context = ServiceLocator2.gdg();
		return FetchUser(context, ComputePasswordHash(context, login, password).StoredValue);
	}

	public static UserSessionClaims GetSessionClaims(string token)
	{
		return ServiceLocator2.gdg().ebw(token).Value;
	}

	public static AuthorizeBegin BeginEmailAuthorization(string email)
	{
		ApplicationContext context = ServiceLocator2.gdg();
		UserIdentity userIdentity = new UserIdentity();
		userIdentity.Value = email;
		userIdentity.ValueType = UserIdentityTypeEnum.Email;
		return context.eat(userIdentity, AuthenticationMethodReferenceEnum.EmailOneTimePassword, null).Value;
	}

	/// <summary>
	/// Either an identity or at least one input is required. With neither, the check below throws,
	/// and the catch turns that into an AuthServiceException.
	/// </summary>
	private static UserSession CreateSession(ApplicationContext context, UserIdentity identity, string login, IList<UserAuthenticationInput> inputs, string authorizationReference)
	{
		try
		{
			if (identity == null)
			{
				if (inputs == null || !inputs.Any())
				{
					throw new Exception(StringTable.cxg(-417473699));
				}
			}
			// Random number in [100000, 999999]. The same string salts each input code and is also
			// sent with the request, so the two must stay in step.
			string attemptId = NextAttemptNumber(100000, 1000000).ToString();
			List<UserAuthenticationInput> list = new List<UserAuthenticationInput>();
			// Without an identity, the session is requested by login name.
			if (identity == null)
			{
				identity = new UserIdentity
				{
					ValueType = UserIdentityTypeEnum.Login,
					Value = login
				};
			}
			if (inputs != null)
			{
				foreach (UserAuthenticationInput userAuthenticationInput in inputs)
				{
					string code = userAuthenticationInput.Code;
					// Hashed-password inputs arrive holding the plain password, which is replaced
					// by the bare Digest. The user name is the login or, when login is null, the
					// identity value.
					if (userAuthenticationInput.CodeType == UserAuthenticationInputTypeEnum.HashedPassword)
					{
						code = ComputePasswordHash(context, login ?? identity.Value, userAuthenticationInput.Code).Digest;
					}
					string hashedCode = CredentialHasher.dhe(code, attemptId);
					list.Add(new UserAuthenticationInput
					{
						Code = hashedCode,
						CodeType = userAuthenticationInput.CodeType
					});
				}
			}
			return context.eas(identity, list, attemptId, null, authorizationReference).Value;
		}
		catch (Exception ex)
		{
			if (ex is ApplicationContextBase.ApiException)
			{
				string errorCode = ((ApplicationContextBase.ApiException)ex).hwn;
				if (errorCode == StringTable.cxg(-417473576))
				{
					throw new InvalidCredentialsException(StringTable.cxg(-417473789));
				}
				if (errorCode == StringTable.cxg(-417473750))
				{
					throw new PasswordResetRequiredException(StringTable.cxg(-417473684));
				}
				if (errorCode == StringTable.cxg(-417473738))
				{
					throw new UnverifiedAccountException(StringTable.cxg(-417473669));
				}
			}
			throw new AuthServiceException(ex.Message, ex);
		}
	}

	/// <summary>
	/// Rejection sampling for a uniform value in [minValue, maxValue). For 100000..1000000, range
	/// is 900000 and limit is 4294967295 - 167295 = 4294800000, an exact multiple of 900000. Draws
	/// at or above the limit are redrawn, so value % range is unbiased.
	/// </summary>
	private static int NextAttemptNumber(int minValue, int maxValue)
	{
		uint range = (uint)(maxValue - minValue);
		uint limit = uint.MaxValue - uint.MaxValue % range;
		byte[] buffer = new byte[4];
		using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
		{
			uint value;
			do
			{
				rng.GetBytes(buffer);
				value = BitConverter.ToUInt32(buffer, 0);
			}
			while (value >= limit);
			return (int)(minValue + value % range);
		}
	}

	public static UserSession CreateSessionForIdentity(UserIdentity identity)
	{
		return CreateSession(ServiceLocator2.gdg(), identity, null, null, null);
	}

	public static UserSession CreateSessionWithInputs(string login, IList<UserAuthenticationInput> inputs)
	{
		return CreateSession(ServiceLocator2.gdg(), null, login, inputs, null);
	}

	public static UserSession CreateSessionWithCode(string login, string loginInput, UserAuthenticationInputTypeEnum inputType, string code)
	{
		// The code is passed on as is, without the hashing that CreateSession applies to the plain
		// text of this type, so this type is refused here.
		if (inputType == UserAuthenticationInputTypeEnum.HashedPassword)
		{
			throw new Exception(StringTable.cxg(-417473399));
		}
		// The first input repeats the login as a Login-type code; the second carries the code of
		// the given type.
		UserAuthenticationInput[] inputs = new UserAuthenticationInput[2];
		inputs[0] = new UserAuthenticationInput
		{
			Code = loginInput,
			CodeType = UserAuthenticationInputTypeEnum.Login
		};
		inputs[1] = new UserAuthenticationInput
		{
			Code = code,
			CodeType = inputType
		};
		return CreateSessionWithInputs(login, inputs);
	}

	public static UserSession CreateSessionWithAuthentication(UserIdentity identity, string authorizationReference, UserAuthenticationInput[] inputs)
	{
		return CreateSession(ServiceLocator2.gdg(), identity, null, inputs, authorizationReference);
	}

	public static UserRecord FetchUserByLogin(string token)
	{
		return FetchUser(ServiceLocator2.gdg(), token);
	}

	/// <summary>
	/// For "alice:bob" returns "alice"; a value without ':' comes back unchanged.
	/// </summary>
	public static string ExtractLoginName(string value)
	{
		if (value.Contains(':'))
		{
			return value.Substring(0, value.IndexOf(':'));
		}
		return value;
	}

	/// <summary>
	/// Hashes the UTF-8 bytes repeatedly, feeding each 32-byte result into the next round. An
	/// iterations value of 0 or less returns the Base64 of the text itself.
	/// </summary>
	public static string ComputeSaltedHash(string text, int iterations)
	{
		using (SHA256 sha256 = SHA256.Create())
		{
			byte[] array = Encoding.UTF8.GetBytes(text);
			for (int i = 0; i < iterations; i++)
			{
				array = sha256.ComputeHash(array);
			}
			return Convert.ToBase64String(array);
		}
	}

	/// <summary>
	/// Produces only the single-stage hash, without the outer round that ComputePasswordHash adds.
	/// Logins containing ':' are refused rather than split.
	/// </summary>
	public static string HashWithServerSalt(string login, string password, out string salt)
	{
		login = login.Trim();
		if (login.Contains(':'))
		{
			throw new Exception(StringTable.cxg(-417473287));
		}
		ResponseSalt responseSalt = ServiceLocator2.gdg().ebv(login);
		salt = responseSalt.Salt;
		return ComputeSaltedHash(password + responseSalt.Salt, responseSalt.HashCount);
	}

	private static PasswordHashResult ComputePasswordHash(ApplicationContext context, string login, string password)
	{
		login = login.Trim();
		string userName = login;
		string secondaryName = null;
		// Splits at the first ':' or, if there is none, at the first space. For "alice:bob",
		// userName is "alice" and secondaryName is "bob"; a separator at index 0 leaves the whole
		// login as userName.
		int separator = login.IndexOf(':');
		if (separator < 0)
		{
			separator = login.IndexOf(' ');
		}
		if (separator > 0)
		{
			userName = login.Substring(0, separator);
			secondaryName = login.Substring(separator + 1);
		}
		ResponseSalt responseSalt = context.ebv(userName);
		string digest;
		string storedValue;
		if (secondaryName == null)
		{
			// The inner hash uses the password with the user's own salt and hash count, then one
			// outer round runs over that Base64 result plus the same salt.
			digest = ComputeSaltedHash(ComputeSaltedHash(password + responseSalt.Salt, responseSalt.HashCount) + responseSalt.Salt, 1);
			storedValue = userName + StringTable.cxg(-417521376) + digest;
		}
		else
		{
			// With a secondary name, the inner hash uses that name's salt and count while the
			// outer round still uses the primary salt. A non-zero Result from the secondary lookup
			// stops here with an AuthServiceException.
			ResponseSalt secondarySalt = context.ebv(secondaryName);
			if ((int)secondarySalt.Result != 0)
			{
				throw new AuthServiceException(secondarySalt.Message, null);
			}
			digest = ComputeSaltedHash(ComputeSaltedHash(password + secondarySalt.Salt, secondarySalt.HashCount) + responseSalt.Salt, 1);
			storedValue = userName + StringTable.cxg(-417521376) + secondaryName + StringTable.cxg(-417521376) + digest;
		}
		return new PasswordHashResult
		{
			StoredValue = storedValue,
			Digest = digest
		};
	}

	public static ResponseExternalLogin RequestExternalLogin(string provider, string token)
	{
		return ServiceLocator2.gdg().ebq(provider, token);
	}
}
