/*
 * Wraps the backend's team requests (create, look up, search, join, leave, delete and team chat)
 * and keeps TeamIds as a local list of the player's teams. Start creates the list and fills it
 * with one fetch of the player's teams. Create, join, leave and delete then patch the list from
 * each response before handing it to the caller's callback, so a callback already sees the updated
 * list. Chat, lookup and search requests only pass their responses through and leave the list
 * unchanged.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Types;
using GameSparks.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GSTeam : MonoBehaviour
{
    /// <summary>
    /// Null until Start runs. Any request that adds to or removes from the list must not complete
    /// before then.
    /// </summary>
    public List<string> TeamIds { get; private set; }
    private GameSparksManager m_GSManager;

    public bool IsInTeam()
    {
        return TeamIds != null && TeamIds.Count > 0;
    }

    private void Start()
    {
        TeamIds = new List<string>();
        m_GSManager = FindObjectOfType<GameSparksManager>();
        // The list is filled at startup from the backend. Until that response arrives, IsInTeam
        // reports false.
        FetchJoinedTeam((GetMyTeamsResponse lResponse) => { });
    }

    /// <summary>
    /// The callback runs on success and on error alike, so callers have to check HasErrors
    /// themselves.
    /// </summary>
    public void CreateTeam(string lTeamName, string lTeamType, Action<CreateTeamResponse> lCallback, string lTeamId = null)
    {
        var lRequest = new CreateTeamRequest();
        lRequest.SetTeamName(lTeamName);
        lRequest.SetTeamType(lTeamType);

        // A null id and an empty id are treated the same: no team id is set on the request.
        if (!string.IsNullOrEmpty(lTeamId))
        {
            lRequest.SetTeamId(lTeamId);
        }

        lRequest.Send((lResponse) =>
        {
            if (!lResponse.HasErrors)
            {
                // This appends without the Contains check that FetchJoinedTeam uses, so an id that
                // a fetch already listed can appear twice.
                TeamIds.Add(lResponse.TeamId);
            }

            lCallback(lResponse);
        });
    }

    /// <summary>
    /// This only merges. Teams missing from the response are never removed from TeamIds, so a team
    /// the player left elsewhere stays listed until LeaveTeam or DeleteTeam drops it.
    /// </summary>
    public void FetchJoinedTeam(Action<GetMyTeamsResponse> lCallback, bool lOnlyOwned = false, List<string> lTypesFilter = null)
    {
        var lRequest = new GetMyTeamsRequest();
        lRequest.SetOwnedOnly(lOnlyOwned);

        // A null filter leaves team types unset on the request. An empty list is still passed
        // through as a filter.
        if (lTypesFilter != null)
        {
            lRequest.SetTeamTypes(lTypesFilter);
        }

        lRequest.Send((lResponse) =>
        {
            // On error the list is left as it was, and the callback still receives the failed
            // response.
            if (!lResponse.HasErrors)
            {
                foreach (var lTeam in lResponse.Teams)
                {
                    // Teams are appended only when not already listed.
                    if (!TeamIds.Contains(lTeam.TeamId))
                        TeamIds.Add(lTeam.TeamId);
                }
            }

            lCallback(lResponse);
        });
    }

    /// <summary>
    /// Both FetchTeam overloads take a string and then a callback. A call with two arguments binds
    /// to this overload, and the team-type overload needs the owner id argument to be chosen.
    /// JoinTeam, LeaveTeam, GetTeamChatHistory and SendTeamChatMessage share this pattern.
    /// </summary>
    public void FetchTeam(string lTeamId, Action<GetTeamResponse> lCallback)
    {
        var lRequest = new GetTeamRequest();
        lRequest.SetTeamId(lTeamId);
        lRequest.Send(lCallback);
    }

    public void FetchTeam(string lTeamType, Action<GetTeamResponse> lCallback, string lOwnerId = null)
    {
        var lRequest = new GetTeamRequest();
        lRequest.SetTeamType(lTeamType);

        if (!string.IsNullOrEmpty(lOwnerId))
        {
            lRequest.SetOwnerId(lOwnerId);
        }

        lRequest.Send(lCallback);
    }

    /// <summary>
    /// Results are paged: with the default count of 50, the second page is offset 50 and the third
    /// is offset 100.
    /// </summary>
    public void FindTeam(string lSearchTerm, Action<ListTeamsResponse> lCallback, string lTypeFilter = null, int lEntryCount = 50, int lOffset = 0)
    {
        var lRequest = new ListTeamsRequest();
        lRequest.SetTeamNameFilter(lSearchTerm);
        lRequest.SetEntryCount(lEntryCount);
        lRequest.SetOffset(lOffset);

        // An empty type filter is skipped, the same as null.
        if (!string.IsNullOrEmpty(lTypeFilter))
            lRequest.SetTeamTypeFilter(lTypeFilter);

        lRequest.Send(lCallback);
    }

    public void JoinTeam(string lTeamId, Action<JoinTeamResponse> lCallback)
    {
        var lRequest = new JoinTeamRequest();
        lRequest.SetTeamId(lTeamId);
        lRequest.Send((JoinTeamResponse lResponse) =>
        {
            // Like CreateTeam, the id is added only when the response has no errors.
            if (!lResponse.HasErrors)
                TeamIds.Add(lResponse.TeamId);
            lCallback(lResponse);
        });
    }

    /// <summary>
    /// Because of the overload rule above, a two-argument call goes to the team-id overload. This
    /// one is chosen only when the owner id is given, positionally or by name.
    /// </summary>
    public void JoinTeam(string lTeamType, Action<JoinTeamResponse> lCallback, string lOwnerId = null)
    {
        var lRequest = new JoinTeamRequest();
        lRequest.SetTeamType(lTeamType);

        if (!string.IsNullOrEmpty(lOwnerId))
            lRequest.SetOwnerId(lOwnerId);

        lRequest.Send((JoinTeamResponse lResponse) =>
        {
            if (!lResponse.HasErrors)
                TeamIds.Add(lResponse.TeamId);
            lCallback(lResponse);
        });
    }

    public void DeleteTeam(string lTeamId, Action<DropTeamResponse> lCallback)
    {
        var lRequest = new DropTeamRequest();
        lRequest.SetTeamId(lTeamId);
        // Both the list update and the callback run inside the response handler, so the removal
        // happens only once a reply arrives.
        lRequest.Send((DropTeamResponse lResponse) =>
        {
            // The local id is removed whether or not the delete succeeded.
            TeamIds.Remove(lTeamId);
            lCallback(lResponse);
        });
    }

    public void LeaveTeam(string lTeamId, Action<LeaveTeamResponse> lCallback)
    {
        var lRequest = new LeaveTeamRequest();
        lRequest.SetTeamId(lTeamId);
        lRequest.Send((LeaveTeamResponse lResponse) =>
        {
            // The response's id is removed, not the argument, so on error the entry may remain.
            TeamIds.Remove(lResponse.TeamId);
            lCallback(lResponse);
        });
    }

    public void LeaveTeam(string lTeamType, Action<LeaveTeamResponse> lCallback, string lOwnerId = null)
    {
        var lRequest = new LeaveTeamRequest();
        lRequest.SetTeamType(lTeamType);

        if (!string.IsNullOrEmpty(lOwnerId))
            lRequest.SetOwnerId(lOwnerId);

        lRequest.Send((LeaveTeamResponse lResponse) =>
        {
            TeamIds.Remove(lResponse.TeamId);
            lCallback(lResponse);
        });
    }

    /// <summary>
    /// Paging works as in FindTeam: the entry count sets the page size and the offset skips that
    /// many entries.
    /// </summary>
    public void GetTeamChatHistory(string lTeamId, Action<ListTeamChatResponse> lCallback, int lEntryCount = 50, int lOffset = 0)
    {
        var lRequest = new ListTeamChatRequest();
        lRequest.SetTeamId(lTeamId);
        lRequest.SetEntryCount(lEntryCount);
        lRequest.SetOffset(lOffset);
        lRequest.Send(lCallback);
    }

    /// <summary>
    /// This overload defaults to 0 entries, while the team-id overload defaults to 50.
    /// </summary>
    public void GetTeamChatHistory(string lTeamType, Action<ListTeamChatResponse> lCallback, string lOwnerId = null, int lEntryCount = 0, int lOffset = 0)
    {
        var lRequest = new ListTeamChatRequest();
        lRequest.SetTeamType(lTeamType);
        lRequest.SetEntryCount(lEntryCount);
        lRequest.SetOffset(lOffset);

        if (!string.IsNullOrEmpty(lOwnerId))
            lRequest.SetOwnerId(lOwnerId);

        lRequest.Send(lCallback);
    }

    public void SendTeamChatMessage(string lMessage, string lTeamId, Action<SendTeamChatMessageResponse> lCallback)
    {
        var lRequest = new SendTeamChatMessageRequest();
        lRequest.SetTeamId(lTeamId);
        lRequest.SetMessage(lMessage);
        lRequest.Send(lCallback);
    }

    /// <summary>
    /// Here the message comes first, so a call with three arguments binds to the team-id overload.
    /// The team-type one needs the owner id.
    /// </summary>
    public void SendTeamChatMessage(string lMessage, string lTeamType, Action<SendTeamChatMessageResponse> lCallback, string lOwnerId = null)
    {
        var lRequest = new SendTeamChatMessageRequest();
        lRequest.SetTeamType(lTeamType);
        lRequest.SetMessage(lMessage);

        if (!string.IsNullOrEmpty(lOwnerId))
            lRequest.SetOwnerId(lOwnerId);

        lRequest.Send(lCallback);
    }
}
