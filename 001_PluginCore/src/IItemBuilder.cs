/*
 * Contract that builds one LayoutOutput from layout options, export jobs and steps at a given
 * index.
 */
using System.Collections.Generic;

internal interface IItemBuilder
{
    LayoutOutput BuildLayout(LayoutOptions options, List<ExportJob> jobs, List<ExportStep> steps, int index);
}
