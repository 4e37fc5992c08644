/*
 * Holds LevelContainer.LevelRecord, a plain mutable record of a level's id, name, code,
 * description, user type and an elevation that may be absent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal sealed class LevelContainer
{
    public sealed class LevelRecord
    {
        public int levelId;
        public string levelName;
        public string levelCode;
        public string levelDescription;
        public PluginCore.RPC.LevelUserTypeEnum userType;
        public Nullable<double> elevation;
    }
}
