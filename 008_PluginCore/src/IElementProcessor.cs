/*
 * Builds a room group set from export config, drawings, files and a count.
 */
using System.Collections.Generic;

internal interface IElementProcessor
{
    RoomGroupSet BuildRoomGroups(ExportConfig config, List<DrawingRecord> drawings, List<DrawingFile> files, int count);
}
