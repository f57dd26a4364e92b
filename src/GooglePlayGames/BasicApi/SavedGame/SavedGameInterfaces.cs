/*
 * Saved-game contracts. Opening a named save resolves conflicts either by a strategy or through
 * ConflictCallback. After that, reading, committing, listing and deleting work on
 * ISavedGameMetadata. Every client operation except Delete reports back through a callback that
 * carries a status.
 */
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The callback receives both conflicting versions with their data, plus a resolver. One
    /// version is picked with ChooseMetadata, or updated metadata and data are submitted with
    /// ResolveConflict.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    /// <summary>
    /// Zero-based, so default(ConflictResolutionStrategy) is UseLongestPlaytime.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime      = 0,
        UseOriginal             = 1,
        UseUnmerged             = 2,
        UseManual               = 3,
        UseLastKnownGood        = 4,
        UseMostRecentlySaved    = 5
    }

    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
        void ResolveConflict(ISavedGameMetadata chosenMetadata, SavedGameMetadataUpdate metadataUpdate, byte[] updatedData);
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        /// <summary>
        /// Unlike the automatic variant, this one takes a conflict callback and a separate
        /// completion callback.
        /// </summary>
        void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
        void Delete(ISavedGameMetadata metadata);
    }
}
