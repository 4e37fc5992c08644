/*
 * Wraps the inherited SenderBase calls. The send methods forward packets, items and blocks with a
 * clip role and force flag. Each Execute clears the caller's buffers, begins the operation, reads
 * the response and ends the operation. It then returns the inherited succeeded flag, which this
 * class only ever sets to false.
 */
using System.Runtime.CompilerServices;

[Payload(0)]
[NullableContext(1)]
internal sealed class ProtocolSender : SenderBase
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void SendPacketOptions(Line2 packet, ClipRole role, bool force)
	{
		SendPacket(packet, role, force);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SendMessage(ItemBuffers items)
	{
		SendItems(items);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void SendBufferOptions(Block block, ClipRole role, bool force)
	{
		SendBlock(block, role, force);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SendBuffer(Block block)
	{
		// The plain send uses the default role and no forcing, and the variants below change one
		// of these.
		SendBufferOptions(block, ClipRole.Default, false);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SendBufferForced(Block block)
	{
		SendBufferOptions(block, ClipRole.Default, true);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SendBufferOnChannel(Block block)
	{
		SendBufferOptions(block, ClipRole.Channel, false);
	}

	public bool Execute(ClipOperation operation, ClipMode mode, Block output, Block secondary)
	{
		// Clearing first stops data from an earlier call showing up in this result.
		output.Clear();
		secondary.Clear();
		try
		{
			BeginOperation(operation, mode);
			ReadResponse(output, secondary);
		}
		catch
		{
			// Any exception is recorded as a failure instead of propagating.
			succeeded = false;
		}
		// This runs whether reading succeeded or threw, since the catch swallows every exception.
		EndOperation();
		return succeeded;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Execute(ClipOperation operation, ClipMode mode, Block output)
	{
		// A fresh empty block takes the secondary output, which is then discarded.
		return Execute(operation, mode, output, new Block(0));
	}

	public bool Execute(ClipOperation operation, ClipMode mode, SyncRequest request, Block output)
	{
		request.Reset();
		output.Clear();
		// The flag is set before BeginOperation, so it is already in place when the operation
		// starts.
		syncRequested = true;
		try
		{
			BeginOperation(operation, mode);
			ReadSyncResponse(request, output);
		}
		catch
		{
			succeeded = false;
		}
		EndOperation();
		return succeeded;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Execute(ClipOperation operation, ClipMode mode, SyncRequest request)
	{
		return Execute(operation, mode, request, new Block(0));
	}
}
