using System.Collections.Generic;

public interface IDataGateway
{
    /// <summary>
    /// Indexes are uint, so callers cannot pass negative positions; range checks are left to
    /// implementations.
    /// </summary>
    EmbeddingPermission GetSession();
    bool IsConnected();
    bool IsReady();
    double GetBaseScore();
    double GetWeight(uint index);
    BoundingBox GetItemAt(uint index);
    char GetCharAt(uint index);
    uint GetIndexOf(char value);
    double GetRange(uint first, uint second);
    double GetScore(uint index);
    List<List<BuildOptions>> GetGroups(uint index);
    /// <summary>
    /// Try pattern: returns false and leaves name unassigned in meaning when the key is not found.
    /// </summary>
    bool TryGetName(LocalizedName key, out string name);
    bool TryGetName(string key, out string name);
    void Fill(uint index, int[] values);
    uint MapIndex(uint index);
}
