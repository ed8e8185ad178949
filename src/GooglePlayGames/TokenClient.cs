/*
 * Interface for a sign-in token source: setters choose what to request (auth code, email, id
 * token, scopes, account, hidden popups), FetchTokens reports an int code through a callback, and
 * getters return the email, auth code and id token.
 */
using System;

namespace GooglePlayGames
{
	internal interface TokenClient
	{
		string GetEmail();

		string GetAuthCode();

		string GetIdToken();

		void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback);

		void Signout();

		void SetRequestAuthCode(bool flag, bool forceRefresh);

		void SetRequestEmail(bool flag);

		void SetRequestIdToken(bool flag);

		void SetWebClientId(string webClientId);

		void SetAccountName(string accountName);

		void AddOauthScopes(string[] scopes);

		void SetHidePopups(bool flag);

		bool NeedsToRun();

		void FetchTokens(Action<int> callback);
	}
}
