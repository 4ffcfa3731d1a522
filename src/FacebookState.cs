/*
 * Declares shared string constants: keys for Facebook login state, user id and auth token, and two
 * request type names.
 */
using UnityEngine;

public class FacebookState {
  public const string FACEBOOK_LOGIN_STATE        = "facebook_logine_state";
  public const string FACEBOOK_USER_ID            = "facebook_user_id";
  public const string FACEBOOK_USER_AUTH_TOKEN    = "facebook_user_auth_token";

  public const string FB_REQUEST_SEND_LIFE        = "life";
  public const string FB_REQUEST_ASK_HELP         = "help";
} // class FacebookState
