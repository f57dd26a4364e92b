/*
 * Wraps the GameSparks challenge API for private one-to-one friendly challenges and friend
 * presence. Start subscribes to the library's static message listeners, and each listener forwards
 * its payload to a matching nullable Action property, so the UI gets pushed updates. The request
 * methods each build one GameSparks request and route the outcome to two caller callbacks: the
 * success callback receives the typed response and the error callback receives only its Errors
 * data. Start must have run before any pushed message is forwarded, while the actions may be
 * assigned before or after it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using ZenveVio;

namespace BrivaRo.KoS
{    
    public class ChallengeFriendController : SingletonMonoBehaviour<ChallengeFriendController> 
	{
		//How long we wait before we timeout the friend request.
		private const int CHALLENGE_VALIDITY_LENGTH_MINUTES = 60;
		
        /// <summary>
        /// Each action is read only when a message arrives, so assigning or replacing it at any
        /// time after Start affects the next message; while an action is null, its messages are
        /// dropped.
        /// </summary>
        public Action<ChallengeIssuedMessage._Challenge> OnChallengeIssued { get; set; }
		public Action<ChallengeWithdrawnMessage._Challenge> OnChallengeWithdrawn { get; set; }

		public Action<ChallengeDeclinedMessage._Challenge> OnChallengeDeclined { get; set; }
		public Action<ChallengeExpiredMessage._Challenge> OnChallengeExpired { get; set; }
		
		public Action<ChallengeStartedMessage._Challenge> OnChallengeStarted { get; set; }
		public Action<ChallengeLapsedMessage._Challenge> OnChallengeLapsed { get; set; }

		public Action<ChallengeWonMessage._Challenge> OnChallengeWon { get; set; }
		public Action<ChallengeLostMessage._Challenge> OnChallengeLost { get; set; }
		public Action<ChallengeDrawnMessage._Challenge> OnChallengeDrawn { get; set; }

        /// <summary>
        /// The two script messages are forwarded whole, whereas the challenge actions above receive
        /// only the message's Challenge payload.
        /// </summary>
        public Action<ScriptMessage_FRIEND_ONLINE> OnFriendOnline { get; set; }

        public Action<ScriptMessage_INMATCH_STATUS_CHANGE> OnFriendInMatch { get; set; }

        /// <summary>
        /// States included when listing friendly challenges; challenges in other states are left
        /// out of the list.
        /// </summary>
        List<string> VALID_STATES = new List<string>()
        {
            "WAITING",
            "RUNNING",
            "ISSUED",
            "RECEIVED",
            "DECLINED"
        };

        /// <summary>
        /// Forwards GameSparks messages to the optional actions. The lambdas are added on every
        /// Start and never removed.
        /// </summary>
        public void Start()
		{
			// Each lambda checks its own action and passes on lMessage.Challenge, so every
			// challenge message type reaches only its matching action.
			ChallengeIssuedMessage.Listener += lMessage =>
			{ 
				if (OnChallengeIssued != null)
				{
					OnChallengeIssued(lMessage.Challenge);
				}
			};
			ChallengeWithdrawnMessage.Listener += lMessage =>
			{ 
				if (OnChallengeWithdrawn != null)
				{
					OnChallengeWithdrawn(lMessage.Challenge);
				}
			};
			
			ChallengeDeclinedMessage.Listener += lMessage =>
			{ 
				if (OnChallengeDeclined != null)
				{
					OnChallengeDeclined(lMessage.Challenge);
				}
			};
			ChallengeExpiredMessage.Listener += lMessage =>
			{ 
				if (OnChallengeExpired != null)
				{
					OnChallengeExpired(lMessage.Challenge);
				}
			};
			
			ChallengeStartedMessage.Listener += lMessage => 
			{ 
				if (OnChallengeStarted != null)
				{
					OnChallengeStarted(lMessage.Challenge);
				}
			};
			ChallengeLapsedMessage.Listener += lMessage => 
			{ 
				if (OnChallengeLapsed != null)
				{
					OnChallengeLapsed(lMessage.Challenge);
				}
			};

			ChallengeWonMessage.Listener += lMessage => 
			{ 
				if (OnChallengeWon != null)
				{
					OnChallengeWon(lMessage.Challenge);
				}
			};
			ChallengeLostMessage.Listener += lMessage => 
			{ 
				if (OnChallengeLost != null)
				{
					OnChallengeLost(lMessage.Challenge);
				}
			};
			ChallengeDrawnMessage.Listener += lMessage => 
			{ 
				if (OnChallengeDrawn != null)
				{
					OnChallengeDrawn(lMessage.Challenge);
				}
			};

            ScriptMessage_FRIEND_ONLINE.Listener += lMessage =>
            {
                if (OnFriendOnline != null)
                {
                    OnFriendOnline(lMessage);
                }
            };

            ScriptMessage_INMATCH_STATUS_CHANGE.Listener += lMessage =>
            {
                if (OnFriendInMatch != null)
                {
                    OnFriendInMatch(lMessage);
                }
            };

        }
		
		/// <summary>
		/// Both callbacks are invoked without a null check, so callers must supply non-null
		/// delegates on both paths. Success receives the full CreateChallengeResponse, failure only
		/// its Errors.
		/// </summary>
		public void SendChallengeRequest(string lChallengeRecipient,  Action<GSData> lErrorCallback, Action<CreateChallengeResponse> lSuccessCallback)
		{
			if (!string.IsNullOrEmpty(lChallengeRecipient))
			{
                // The end time is one hour after the device's local time, taken from DateTime.Now
                // rather than UTC.
                DateTime lChallengeTime = System.DateTime.Now.AddMinutes(CHALLENGE_VALIDITY_LENGTH_MINUTES);

                // A private two-player challenge sent only to the one recipient.
                new CreateChallengeRequest()
                    .SetAccessType("PRIVATE")
                    .SetChallengeShortCode("friendlyChallenge")
                    .SetUsersToChallenge(new List<string>() { lChallengeRecipient })
                    .SetMinPlayers(2)
                    .SetMaxPlayers(2)
                    .SetEndTime(lChallengeTime)
                    .Send((lResponse) =>
                    {
                        // The response is passed through unchanged; any challenge id the caller
                        // keeps for accept, decline or withdraw has to be read from it.
                        lSuccessCallback(lResponse);
                    },
                    (lResponse) =>
                    {
                        // Error handlers must accept both this Errors data and the null passed
                        // when no request is sent.
                        lErrorCallback(lResponse.Errors);
                    });
            }
			else
			{
				// An empty recipient, or in the methods below an empty id, reports an error with
				// null data and sends no request.
				lErrorCallback(null);
			}
		}
		
		/// <summary>
		/// Unlike decline and withdraw, this sends the request without checking the id for empty.
		/// </summary>
		public void AcceptReceivedChallenge(string lChallengeId,  Action<GSData> lErrorCallback, Action<AcceptChallengeResponse> lSuccessCallback)
		{
            // An empty or null id still becomes a request, so a rejection arrives later through
            // the request's error path rather than as an immediate null error call.
            new AcceptChallengeRequest()
                .SetChallengeInstanceId(lChallengeId)
                    .Send((lResponse) =>
                    {
                        lSuccessCallback(lResponse);
                    },
                    (lResponse) =>
                    {
                        lErrorCallback(lResponse.Errors);
                    });
		}

		/// <summary>
		/// Declines a challenge this player received. Like withdraw, an empty id returns through
		/// the null error path below without contacting the server.
		/// </summary>
		public void DeclineReceivedChallenge(string lChallengeId,  Action<GSData> lErrorCallback, Action<DeclineChallengeResponse> lSuccessCallback)
		{
			if (!string.IsNullOrEmpty(lChallengeId))
			{
                new DeclineChallengeRequest()
                        .SetChallengeInstanceId(lChallengeId)
                            .Send((lResponse) =>
                            {
                                lSuccessCallback(lResponse);
                            },
                            (lResponse) =>
                            {
                                lErrorCallback(lResponse.Errors);
                            });

            }
			else
			{
				// The null error is raised synchronously, before this method returns, unlike
				// request errors, which arrive through the Send callback.
				lErrorCallback(null);
			}
		}

		/// <summary>
		/// Withdraws a challenge this player sent, identified by its instance id rather than by the
		/// recipient.
		/// </summary>
		public void WithdrawSentChallenge(string lChallengeId,  Action<GSData> lErrorCallback, Action<WithdrawChallengeResponse> lSuccessCallback)
		{
            if (!string.IsNullOrEmpty(lChallengeId))
            {
                new WithdrawChallengeRequest()
                    .SetChallengeInstanceId(lChallengeId)
                        .Send((lResponse) =>
                        {
                            // Success only means the request was answered; other players are told
                            // through the withdrawn message that Start forwards to
                            // OnChallengeWithdrawn.
                            lSuccessCallback(lResponse);

                        },
                        (lResponse) =>
                        {
                            lErrorCallback(lResponse.Errors);
                        });
            }
            else
            {
                lErrorCallback(null);
            }
        }

        /// <summary>
        /// Filters on the same short code that SendChallengeRequest creates, so the list covers
        /// challenges made by that method that are in one of the VALID_STATES.
        /// </summary>
        public void FetchChallengeList(Action<GSData> lErrorCallback, Action<ListChallengeResponse> lSuccessCallback)
        {
            // The states filter passes the shared VALID_STATES list, so adding or removing an
            // entry there changes which challenges every later fetch returns.
            new ListChallengeRequest()
                .SetShortCode("friendlyChallenge")
                .SetStates(VALID_STATES)
                    .Send((lResponse) =>
                    {
                        lSuccessCallback(lResponse);
                    },
                    (lResponse) =>
                    {
                        lErrorCallback(lResponse.Errors);
                    });
        }

        /// <summary>
        /// Presence comes back as a generic LogEventResponse from a custom event request rather
        /// than a typed challenge response, so the caller reads its data itself.
        /// </summary>
        public void FetchFriendPresenceList(Action<GSData> lErrorCallback, Action<LogEventResponse> lSuccessCallback)
        {
            new LogEventRequest_GetFriendPresence()
                    .Send((lResponse) =>
                    {
                        lSuccessCallback(lResponse);
                    },
                    (lResponse) =>
                    {
                        // Errors follow the same convention as the challenge requests, so one
                        // error handler can serve every method here.
                        lErrorCallback(lResponse.Errors);
                    });
        }
    }    
}
