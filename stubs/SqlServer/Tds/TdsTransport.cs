// Stand-in for Microsoft SQL Server (not the real server): the TDS transport. Reads the client's
// messages from TDS packets (8-byte header, split over several packets), writes the answers as
// packets of the negotiated size, carries the TLS handshake inside PRELOGIN packets, and reads the
// little-endian fields of a message.
using System.Buffers.Binary;
using System.Text;

namespace SqlServerStandIn.Tds;

/// <summary>One client message: its packet type, the status of its first packet and its data.</summary>
internal sealed class TdsMessage
{
    public const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, BulkLoad = 0x07,
        TransactionManager = 0x0E, Login7 = 0x10, Sspi = 0x11, PreLogin = 0x12;

    public byte Type;
    public byte Status;
    public byte[] Data;

    /// <summary>
    /// Status bit 0x08 (reset connection) and bit 0x10 (reset connection but keep the transaction)
    /// both give true here, so this stub cannot tell the two apart, while SQL Server keeps the open
    /// transaction when only 0x10 is set.
    /// </summary>
    public bool ResetConnection => (Status & 0x18) != 0;

    /// <summary>The next message, or null when the client has closed the connection.</summary>
    public static async Task<TdsMessage> ReadAsync(Stream Input, CancellationToken Cancel)
    {
        var Header = new byte[8];
        var Body = new MemoryStream();
        TdsMessage Message = null;
        while (true)
        {
            int Got = 0;
            while (Got < 8)
            {
                int N = await Input.ReadAsync(Header.AsMemory(Got, 8 - Got), Cancel);
                if (N == 0)
                {
                    return null;
                }
                Got += N;
            }
            int Length = BinaryPrimitives.ReadUInt16BigEndian(Header.AsSpan(2));
            if (Length < 8)
            {
                throw new InvalidDataException("TDS packet shorter than its header");
            }
            var Payload = new byte[Length - 8];
            await Input.ReadExactlyAsync(Payload, Cancel);
            Message ??= new TdsMessage { Type = Header[0], Status = Header[1] };
            Body.Write(Payload);
            if ((Header[1] & 0x01) != 0)
            {
                Message.Data = Body.ToArray();
                return Message;
            }
        }
    }
}

/// <summary>
/// Under the SslStream: during the handshake each TLS record travels in PRELOGIN (0x12) packets,
/// so reads unwrap the packet headers and writes add them; afterwards bytes pass through.
/// </summary>
internal sealed class HandshakeStream : Stream
{
    private readonly Stream Inner;
    private readonly byte[] Header = new byte[8];
    private int Remaining;
    public bool HandshakeDone;

    public HandshakeStream(Stream Inner)
    {
        this.Inner = Inner;
    }

    public override async ValueTask<int> ReadAsync(Memory<byte> Buffer, CancellationToken Cancel = default)
    {
        if (HandshakeDone)
        {
            return await Inner.ReadAsync(Buffer, Cancel);
        }
        while (Remaining == 0)
        {
            int Got = 0;
            while (Got < 8)
            {
                int N = await Inner.ReadAsync(Header.AsMemory(Got, 8 - Got), Cancel);
                if (N == 0)
                {
                    return 0;
                }
                Got += N;
            }
            Remaining = BinaryPrimitives.ReadUInt16BigEndian(Header.AsSpan(2)) - 8;
        }
        int Read = await Inner.ReadAsync(Buffer.Slice(0, Math.Min(Buffer.Length, Remaining)), Cancel);
        Remaining -= Read;
        return Read;
    }

    public override int Read(byte[] Buffer, int Offset, int Count) =>
        ReadAsync(Buffer.AsMemory(Offset, Count)).AsTask().GetAwaiter().GetResult();

    public override Task<int> ReadAsync(byte[] Buffer, int Offset, int Count, CancellationToken Cancel) =>
        ReadAsync(Buffer.AsMemory(Offset, Count), Cancel).AsTask();

    public override async ValueTask WriteAsync(ReadOnlyMemory<byte> Buffer, CancellationToken Cancel = default)
    {
        if (HandshakeDone)
        {
            await Inner.WriteAsync(Buffer, Cancel);
            return;
        }
        while (Buffer.Length > 0)
        {
            int N = Math.Min(Buffer.Length, 4096 - 8);
            var Packet = new byte[N + 8];
            Packet[0] = TdsMessage.PreLogin;
            Packet[1] = 0x01;
            BinaryPrimitives.WriteUInt16BigEndian(Packet.AsSpan(2), (ushort)(N + 8));
            Buffer.Span.Slice(0, N).CopyTo(Packet.AsSpan(8));
            await Inner.WriteAsync(Packet, Cancel);
            Buffer = Buffer.Slice(N);
        }
    }

    public override void Write(byte[] Buffer, int Offset, int Count) =>
        WriteAsync(Buffer.AsMemory(Offset, Count)).AsTask().GetAwaiter().GetResult();

    public override Task WriteAsync(byte[] Buffer, int Offset, int Count, CancellationToken Cancel) =>
        WriteAsync(Buffer.AsMemory(Offset, Count), Cancel).AsTask();

    public override void Flush() => Inner.Flush();
    public override Task FlushAsync(CancellationToken Cancel) => Inner.FlushAsync(Cancel);
    public override bool CanRead => true;
    public override bool CanWrite => true;
    public override bool CanSeek => false;
    public override long Length => throw new NotSupportedException();
    public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    public override long Seek(long Offset, SeekOrigin Origin) => throw new NotSupportedException();
    public override void SetLength(long Value) => throw new NotSupportedException();
}

/// <summary>One answer (packet type 0x04) written as packets of at most PacketSize bytes.</summary>
internal sealed class TdsResponse
{
    private readonly Stream Output;
    private readonly byte[] Buffer;
    private readonly ushort Spid;
    private int Position = 8;
    private byte PacketId = 1;

    public TdsResponse(Stream Output, int PacketSize, ushort Spid)
    {
        this.Output = Output;
        Buffer = new byte[PacketSize];
        this.Spid = Spid;
    }

    private void Send(bool Last)
    {
        Buffer[0] = TdsMessage.Reply;
        Buffer[1] = (byte)(Last ? 0x01 : 0x00);
        BinaryPrimitives.WriteUInt16BigEndian(Buffer.AsSpan(2), (ushort)Position);
        BinaryPrimitives.WriteUInt16BigEndian(Buffer.AsSpan(4), Spid);
        Buffer[6] = PacketId++;
        Buffer[7] = 0;
        Output.Write(Buffer, 0, Position);
        Position = 8;
    }

    /// <summary>The last packet of the answer (status EOM).</summary>
    public void End()
    {
        Send(true);
        Output.Flush();
    }

    public void Bytes(ReadOnlySpan<byte> Data)
    {
        while (Data.Length > 0)
        {
            if (Position == Buffer.Length)
            {
                Send(false);
            }
            int N = Math.Min(Data.Length, Buffer.Length - Position);
            Data.Slice(0, N).CopyTo(Buffer.AsSpan(Position));
            Position += N;
            Data = Data.Slice(N);
        }
    }

    public void Byte(int Value)
    {
        if (Position == Buffer.Length)
        {
            Send(false);
        }
        Buffer[Position++] = (byte)Value;
    }

    public void UShort(int Value)
    {
        Span<byte> B = stackalloc byte[2];
        BinaryPrimitives.WriteUInt16LittleEndian(B, (ushort)Value);
        Bytes(B);
    }

    public void Int(int Value)
    {
        Span<byte> B = stackalloc byte[4];
        BinaryPrimitives.WriteInt32LittleEndian(B, Value);
        Bytes(B);
    }

    public void Long(long Value)
    {
        Span<byte> B = stackalloc byte[8];
        BinaryPrimitives.WriteInt64LittleEndian(B, Value);
        Bytes(B);
    }

    /// <summary>UCS-2 characters without a length.</summary>
    public void Unicode(string Text) => Bytes(Encoding.Unicode.GetBytes(Text));

    /// <summary>B_VARCHAR: a length of at most 255 characters in one byte, then UCS-2.</summary>
    public void BVarChar(string Text)
    {
        Text = Clip(Text, 255);
        Byte(Text.Length);
        Unicode(Text);
    }

    /// <summary>US_VARCHAR: a length in two bytes, then UCS-2.</summary>
    public void UsVarChar(string Text)
    {
        Text = Clip(Text, 65535);
        UShort(Text.Length);
        Unicode(Text);
    }

    public static string Clip(string Text, int Max)
    {
        Text ??= "";
        return Text.Length > Max ? Text.Substring(0, Max) : Text;
    }
}

/// <summary>Reads the little-endian fields of a client message.</summary>
internal sealed class TdsReader
{
    private readonly byte[] Data;
    public int Position;

    public TdsReader(byte[] Data, int Position = 0)
    {
        this.Data = Data;
        this.Position = Position;
    }

    public bool More => Position < Data.Length;
    public int Length => Data.Length;
    public byte Peek() => Data[Position];

    public ReadOnlySpan<byte> Bytes(int Count)
    {
        if (Count < 0 || Position + Count > Data.Length)
        {
            throw new InvalidDataException("TDS message ends too early");
        }
        var Span = Data.AsSpan(Position, Count);
        Position += Count;
        return Span;
    }

    public byte Byte() => Bytes(1)[0];
    public ushort UShort() => BinaryPrimitives.ReadUInt16LittleEndian(Bytes(2));
    public int Int() => BinaryPrimitives.ReadInt32LittleEndian(Bytes(4));
    public uint UInt() => BinaryPrimitives.ReadUInt32LittleEndian(Bytes(4));
    public ulong ULong() => BinaryPrimitives.ReadUInt64LittleEndian(Bytes(8));
    public string Unicode(int Chars) => Encoding.Unicode.GetString(Bytes(Chars * 2));
    public string BVarChar() => Unicode(Byte());
    public string UsVarChar() => Unicode(UShort());

    /// <summary>A UCS-2 string of a LOGIN7 record, given its offset and length at a place in the fixed part.</summary>
    public string LoginString(int FieldOffset)
    {
        int Offset = BinaryPrimitives.ReadUInt16LittleEndian(Data.AsSpan(FieldOffset));
        int Chars = BinaryPrimitives.ReadUInt16LittleEndian(Data.AsSpan(FieldOffset + 2));
        if (Chars == 0 || Offset + Chars * 2 > Data.Length)
        {
            return "";
        }
        return Encoding.Unicode.GetString(Data, Offset, Chars * 2);
    }
}
