using EvneDor;
using EvneDor.Ribbit.LoadBalancing;
using EvneDor.Session.Simple;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvneDor {
    /// <summary>
    /// A Connectivity Monitor manages a regulated fuzzNetter that constantly checks its connection.
    /// It makes pre-flight checks for offline mode/online mode and manages fuzzNetter requests separately.
    /// 
    /// Currently-online is only a reflection of the past status of pre-flight call results. This status is not updated
    /// in real time, it's only updated when a pre-flight call occurs.
    /// </summary>

    public class ConnectivityMonitor
    {
        public class FuzzNetterLink
        {
            public bool CurrentlyOnline
            {
                get
                {
                    // The status is unknown (null) until the first pre-flight result arrives and
                    // reads as offline until then.
                    return _CurrentlyOnline ?? false;
                }
            }

            public bool SupportsRibbit
            {
                get
                {
                    return _SupportsRibbit;
                }
            }

            public FuzzNetterLink EnableRibbit()
            {
                _SupportsRibbit = true;
                // The seeds are a copy of the endpoint list as it stands when this is called. In
                // the constructor, that is the fuzzNetter's list at construction.
                InitialSeeds = new List<string>(FuzzNetter.endPointUrls.ToArray());
                return this;
            }

            /// <summary>
            /// This is raised when a request is processed which results in a SessionAuthenticationError.
            /// 
            /// You MUST add an event to this handler, and use the supplied Session Reauthentication 
            /// Complete callback to tell the monitor that you have completed the reauth successfully.
            /// If the reauth fails, the monitor goes offline.
            /// 
            /// (Can be null, if you're not using authentication and wrapping it as an Authenticated fuzzNetter.
            /// In that case, you will get a warning.)
            /// </summary>
            public event AttemptSessionReauthenticationDelegate OnSessionRequiresReauthentication;

            private bool? _CurrentlyOnline = null;
            public float LastPollTime;
            public BasicFuzzNetter FuzzNetter;
            public ConnectivityMonitor Monitor;
            private bool _SupportsRibbit;
            public List<string> InitialSeeds;
            private ConnectivityStatusChangeDelegate OnConnectionUp, OnConnectionDown;

            private List<Action> _sessionPendingQueue;
            private bool _waitingForSession = false;

            public void SetToOnlineMode()
            {
                if (!CurrentlyOnline)
                {
                    // this is a status change, we should fire the status change event
                    Debug.Log("[Connectivity] Connection has come up.");
                    _CurrentlyOnline = true;
                    if (OnConnectionUp != null)
                        OnConnectionUp(FuzzNetter);
                    else Debug.LogWarning("[Connectivity] OnConnectionUp has no listeners.");
                }
            }

            public void SetToOfflineMode()
            {
                // An unknown status (null) counts as a change, so the first failed poll always
                // raises the down event. SetToOnlineMode treats null as offline, so the first
                // successful poll raises the up event.
                if (CurrentlyOnline || _CurrentlyOnline == null)
                {
                    // this is a status change. we should fire the status change event.
                    Debug.Log("[Connectivity] Connection has gone down.");
                    _CurrentlyOnline = false;
                    if (OnConnectionDown != null)
                        OnConnectionDown(FuzzNetter);
                    else Debug.LogWarning("[Connectivity] OnConnectionDown has no listeners.");
                }
                else Debug.Log("[Connectivity] Connection is still down.");
            }

            public void OnRequestPreSendCallback(FuzzNetRequest[] requests, BasicFuzzNetter.HandleCallbacksDelegate continueProcessing)
            {
                if (_waitingForSession)
                {
                    // The queue is created only when a request is first held, and it is discarded
                    // after each replay.
                    if (_sessionPendingQueue == null)
                        _sessionPendingQueue = new List<Action>();
                    // The closure keeps this batch so it can be continued later in arrival order.
                    _sessionPendingQueue.Add(() => continueProcessing(requests));
                    return;
                }

                continueProcessing(requests);
            }

            public void ProcessSessionPendingQueue()
            {
                // The flag is cleared before replaying, so a pre-send call made during the replay
                // is passed on rather than added to the list being walked.
                _waitingForSession = false;
                if (_sessionPendingQueue != null)
                {
                    for(int i = 0; i < _sessionPendingQueue.Count; i++)
                    {
                        _sessionPendingQueue[i]();
                    }
                    _sessionPendingQueue = null;
                }
            }

            public void OnResponseCallback(FuzzNetRequest[] requests, BasicFuzzNetter.HandleCallbacksDelegate continueProcessing)
            {
                // copy raw list
                List<FuzzNetRequest> remainder = new List<FuzzNetRequest>(requests);

                bool networkError = false;
                bool sessionError = false;
                List<FuzzNetRequest> sessionErrors = new List<FuzzNetRequest>();
                bool remainingAreSessionErrors = false;

                // remove all "network errors" and remember them.
                // 
                // network errors are errors where FuzzNet could not connect to the endpoint.
                // For example, if they are not online at all.
                // 
                // It also removes any "session authentication errors". These happen when the
                // FuzzNetter detects it has an expired session.
                //
                for (int i = 0; i < requests.Length; ++i)
                {
                    // A request with neither an error nor a response could not reach the endpoint
                    // at all.
                    if ((requests[i].fuzznetError == null) && (requests[i].fuzznetResponse == null))
                    {
                        networkError = true;
                    }

                    // After the first session error, every later request in the same batch is also
                    // routed to reauthentication, even one that has a response. For a batch of 4
                    // with the error at index 1, indices 1 to 3 go to sessionErrors and only index
                    // 0 stays in the remainder.
                    if (remainingAreSessionErrors || ((requests[i].fuzznetError != null) && (requests[i].fuzznetError is SessionAuthenticationError)))
                    {
                        sessionError = true;
                        remainingAreSessionErrors = true; // early out remaining requests as they're all session errors too.
                        sessionErrors.Add(requests[i]);
                        remainder.Remove(requests[i]);
                    }
                }

                if (networkError)
                {
                    // if we have a network error, set the link to offline mode, and force the link
                    // to completely reload later
                    SetToOfflineMode();
                    // Setting LastPollTime to 0 makes Update poll again on the next frame.
                    LastPollTime = 0;
                }

                if (sessionError)
                {
                    sessionError = true;
                    Monitor.ResolveSessionErrors(this, sessionErrors.ToArray());
                }

                // Nothing is passed on when every request in the batch was taken for
                // reauthentication.
                if (remainder.Count > 0)
                {
                    continueProcessing(remainder.ToArray());
                }
            }

            public bool HasSessionRequiresReauthenticationEventListener()
            {
                return OnSessionRequiresReauthentication != null;
            }

            public void FireOnSessionRequiresReauthentication(AuthenticatedFuzzNetter fuzzNetter, Action<bool> sessionReauthenticationComplete)
            {
                // The caller's completion runs before the held pre-send requests are released. So
                // the resend of the failed requests is issued before any request that was held
                // while waiting. The flag is raised first, so a handler that completes at once
                // clears it again.
                _waitingForSession = true;

                OnSessionRequiresReauthentication(fuzzNetter, (bool success) => {
                    sessionReauthenticationComplete(success);
                    ProcessSessionPendingQueue();
                });
            }
        }

        /// <summary>
        /// This field is static, so it is shared by every monitor.
        /// </summary>
        private static FuzzNetterLink m_Primary = null;
        [Obsolete("Typically used to connect to connection up/down events. These are pointless, unreliable, and will be deprecated soon. ye be warned, this will become private in the near future. If you want to check internet connection. use Application.InternetReachability instead, or write your code to respond to a failed connection.")]
        public static FuzzNetterLink Primary
        {
            get
            {
                return m_Primary;
            }
        }

        public int PollingIntervalInSeconds;
        public delegate void ConnectivityStatusChangeDelegate(BasicFuzzNetter fuzzNetter);
        protected FuzzNetterLink _linkedFuzzNetter;

        public ConnectivityMonitor(BasicFuzzNetter lFuzzNetter, int lPollingIntervalInSeconds)
        {
            PollingIntervalInSeconds = lPollingIntervalInSeconds;
            _linkedFuzzNetter = new FuzzNetterLink();
            _linkedFuzzNetter.FuzzNetter = lFuzzNetter;
            _linkedFuzzNetter.Monitor = this;
            _linkedFuzzNetter.FuzzNetter.OnResponseReceivedForRequests += _linkedFuzzNetter.OnResponseCallback;
            _linkedFuzzNetter.FuzzNetter.OnRequestsPreSend += _linkedFuzzNetter.OnRequestPreSendCallback;
            _linkedFuzzNetter.EnableRibbit(); // assume ribbit
            if (lFuzzNetter is AuthenticatedFuzzNetter)
            {
                // For an authenticated fuzzNetter, the monitor handles reauthentication itself by
                // signing in again. Success means the sign-in request returned no error.
                _linkedFuzzNetter.OnSessionRequiresReauthentication += (AuthenticatedFuzzNetter fuzzNetter, Action<bool> sessionReauthenticationComplete) => 
                {
                    RefreshSession((request) => {
                        sessionReauthenticationComplete(request.fuzznetError == null);
                    });
                };
            }
            // Only the first monitor constructed becomes Primary. Destroy clears it only when this
            // monitor holds it.
            if (m_Primary == null)
                m_Primary = _linkedFuzzNetter;
        }

        public delegate void AttemptSessionReauthenticationDelegate(AuthenticatedFuzzNetter fuzzNetter, Action<bool> sessionReauthenticationComplete);

        public void Update()
        {
            // A LastPollTime of 0 forces a poll on this frame. That happens before the first poll
            // and after a network error resets it. With an interval of 30 and a last poll at 100,
            // the next poll runs once realtime passes 130.
            if ((Time.realtimeSinceStartup - _linkedFuzzNetter.LastPollTime > PollingIntervalInSeconds)
                || (_linkedFuzzNetter.LastPollTime == 0))
            {
                PollFuzzNetter(_linkedFuzzNetter);
            }
        }

        internal void Destroy()
        {
            if (_linkedFuzzNetter != null)
            {
                if (_linkedFuzzNetter == m_Primary)
                    m_Primary = null;
            }
        }

        private void PollFuzzNetter(FuzzNetterLink link, Action<bool> HasInternetCallback=null)
        {
            // The poll time is truncated to whole seconds. In the first second after startup it
            // truncates to 0, and 0 means "poll now", so it is raised to 0.1. For example, 0.4
            // becomes 0, which becomes 0.1.
            link.LastPollTime = (int)Time.realtimeSinceStartup;
            if (link.LastPollTime == 0) link.LastPollTime = 0.1f;

            if (link.SupportsRibbit)
            {
                GetServerList serverListRequest = new GetServerList();
                // This option makes a failed connection arrive as a FuzznetNetworkAccessError in
                // fuzznetError, which the branch below tests for.
                link.FuzzNetter.Send(serverListRequest, new BasicFuzzNetter.Options() { networkErrorAsFuzzNetError = true } );
                serverListRequest.fuzznetRequestCompleteCallback = (FuzzNetRequest req) =>
                {
                    if (req.fuzznetError != null)
                    {
                        if (req.fuzznetError is FuzznetNetworkAccessError)
                        {
                            // network error, load request must be impossible or haven't got internet access.
                            // put it into offline mode.
                            if (String.IsNullOrEmpty(m_ForcedEndpoint))
                            {
                                link.FuzzNetter.endPointUrls = new List<string>(link.InitialSeeds.ToArray());
                            }
                            else
                            {
                                link.FuzzNetter.endPointUrls = new List<string>() { m_ForcedEndpoint };
                            }

                            link.SetToOfflineMode();
                        }
                        else if (req.fuzznetError is SessionAuthenticationError)
                        {
                            // session error during heartbeat? this will make the fuzzNetter refresh its session status.
                            //
                            // Next time the fuzzNetter check the load balancing list, it will use the new updated session information.
                            Debug.Log("[Connectivity] Session error during heartbeat - session must have expired, and will now be submitted for refreshing.");
                            ResolveSessionErrors(link, new FuzzNetRequest[] { req } );
                        }
                        else
                        {
                            Debug.LogError("[Connectivity] An unknown connection error has occurred while updating the load balancing list.");
                        }
                        if (HasInternetCallback != null)
                            HasInternetCallback(false);
                    }
                    else
                    {
                        GetServerListResponse rv = (GetServerListResponse)req.fuzznetResponse;

                        // Reset list to resolved seed.
                        // This is required to allow the client to automatically resolve to other URLs during federated outages
                        // Otherwise we'd get stuck with a certain vendor/ datacenter for as long as the client kept running.
                        link.FuzzNetter.endPointUrls = new List<string>(link.InitialSeeds.ToArray());

                        // live endpoints
                        for (int i = 0; i < rv.serverList.Length; ++i)
                        {
                            link.FuzzNetter.SafelyAddEndpoint(rv.serverList[i]);
                        }

                        // The clock is resynchronised on every successful poll using the server's
                        // time.
                        FuzzNetTime.SynchroniseWithServerTime(rv.dateTime);

                        link.SetToOnlineMode();

                        if (HasInternetCallback != null)
                            HasInternetCallback(false);
                    }
                };
            }
            else
            {
                Debug.LogWarning("[Connectivity] Non-ribbit clusters are not currently supported - skipping FuzzNetter");
            }
        }

        /// <summary>
        /// Session errors are handled like this.
        /// 
        /// 1) Clear the session of the authenticated fuzznetter managed by this monitor.
        /// 
        /// 2) Requeue the requests, so that when we reauthenticate, we resubmit the session error request.
        /// 
        /// 3) Trigger the session reauth event
        /// 
        /// 4) we get the reauth result
        /// 
        /// 5) we resubmit the requests (if any), or go offline if the reauth failed
        /// 
        /// </summary>
        private bool ResolveSessionErrors(FuzzNetterLink link, FuzzNetRequest[] requests)
        {
            AuthenticatedFuzzNetter fn = link.FuzzNetter as AuthenticatedFuzzNetter;
            if (fn == null)
            {
                Debug.LogError("[Connectivity] ResolveSessionErrors called on FuzzNetter which is not of type AuthenticatedFuzzNetter.");
                return false;
            }

            // by setting the session to null, we'll have the fuzzNetter use our reauth event to obtain a new session.
            fn.Session = null;

            // Without a listener, nothing is queued and no resend happens for these requests.
            if (link.HasSessionRequiresReauthenticationEventListener())
            {
                // If a reauthentication is already in progress, these requests join the existing
                // list and no second reauthentication event is fired. Everything in the list is
                // resent together once the single result arrives.
                if (m_RequestsToBeSentAfterSessionResolution != null)
                {
                    m_RequestsToBeSentAfterSessionResolution.AddRange(requests);
                }
                else
                {
                    // these are the requests which caused the session error. We DO NOT want to resend these backwards onto fuzznetter, we want to add them at the end of a new queue, and submit that to the server when we reauthenticate
                    // we should also block users from submissions too
                    m_RequestsToBeSentAfterSessionResolution = new List<FuzzNetRequest>();
                    m_RequestsToBeSentAfterSessionResolution.AddRange(requests);
                    link.FireOnSessionRequiresReauthentication(fn, (bool success) =>
                        {
                            if (success)
                            {
                                // all set, send pending queue
                                link.FuzzNetter.Send(m_RequestsToBeSentAfterSessionResolution.ToArray(), new BasicFuzzNetter.Options() {errorMode=BasicFuzzNetter.ErrorMode.REPORT_ERROR});
                            }
                            else
                            {
                                // not successful, purge queue, go offline.
                                Debug.LogError("[Connectivity] OnSessionRequiresReauthentication handler was unable to restore session validity.");
                                link.SetToOfflineMode();
                            }
                            // The list is cleared on both outcomes. After a failed
                            // reauthentication, the queued requests are dropped without being
                            // resent.
                            m_RequestsToBeSentAfterSessionResolution = null;
                        }
                    );
                }

                return true;
            }
            else
            {
                Debug.LogWarning("[Connectivity] OnSessionRequiresReauthentication has no listeners.");
                return false;
            }
        }

        private List<FuzzNetRequest> m_RequestsToBeSentAfterSessionResolution = null;
        private string m_ForcedEndpoint = null;

        public void RefreshSession(Action<FuzzNetRequest> OnComplete)
        {
            // A fuzzNetter that is not authenticated returns here without calling OnComplete.
            if(!(_linkedFuzzNetter.FuzzNetter is AuthenticatedFuzzNetter)) {
                return;
            }

            AuthenticatedFuzzNetter lFuzzNetter = _linkedFuzzNetter.FuzzNetter as AuthenticatedFuzzNetter;
            SimpleSignIn signInRequest = new SimpleSignIn(AnonymousIdentifierManager.AnonymousIdentifier);
            // A provisional identifier is sent as its first use.
            signInRequest.IsFirstUseOfIdentifier = AnonymousIdentifierManager.AnonymousIdentifierIsProvisional;
            lFuzzNetter.Send(signInRequest);
            signInRequest.fuzznetRequestCompleteCallback = (FuzzNetRequest reqB) =>
            {
                if (signInRequest.fuzznetError == null)
                {
                    SimpleSignInResponse signInResponse = (SimpleSignInResponse)signInRequest.fuzznetResponse;
                    // The server may replace the identifier. If it does not, a provisional
                    // identifier is confirmed by a successful sign-in.
                    if (signInResponse.NewIdentifier != null)
                    {
                        AnonymousIdentifierManager.OnNewIdentifierProvidedByServer(signInResponse.NewIdentifier);
                    }
                    else if (AnonymousIdentifierManager.AnonymousIdentifierIsProvisional)
                    {
                        AnonymousIdentifierManager.ConfirmProvisionalIdentifier();
                    }

                    // The sign-in response itself becomes the session.
                    lFuzzNetter.Session = signInResponse;
                }
                // OnComplete runs on both success and failure, and the caller checks fuzznetError.
                OnComplete(signInRequest);
            };
        }
    }
}
