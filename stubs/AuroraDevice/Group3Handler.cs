// Stand-in for the real video-wall box, written from the SDK's calls (RENVATEC.Aurora.Core), not
// from the real device.
//
// Group 3 (layout) of the stand-in. Contract with the rest of the stand-in (Device, Group1Handler):
//  * Device routes every command frame with gid 3 to Handle(cid, payload), under the device lock,
//    so calls never overlap with each other nor with group 1 and 2. Handle returns the reply:
//    Reply.Ok(payload) for status 0, Reply.Fail(status) for an error (Reply.UnknownCommand for a
//    cid the stand-in does not know, Reply.BadRequest for a malformed payload), or null to send
//    nothing. Exceptions from a short payload (IndexOutOfRange, Argument, Format) become BadRequest.
//    For now every cid answers Reply.UnknownCommand.
//  * push(cid, payload), given to the constructor, sends a 3/cid frame with status 0 to every
//    connected client; e.g. the UMD push 3/0x20:
//    [win_id][is_id][umd_switch][N][source name UTF-8][M][window name UTF-8].
//  * version() gives the protocol version the device reports, as (major << 8) | minor (0x0104 for
//    "1.4"); it can change while the device runs.
//  * ExportLayout() gives the bytes of the is_layout part of the 1/0x50 config export;
//    ImportLayout(bytes) restores them on 1/0x51 import (it gets exactly what ExportLayout gave);
//    Reset() returns group 3 to its start state on 1/0xF0 factory reset.
//  * Group 3 state lives only here (and in files this class adds), never in the other handlers.
using System;

namespace AuroraDevice
{
    /// <summary>
    /// Group 3 (layout): templates, windows, clocks. Not written yet: every cid is unknown.
    /// </summary>
    public sealed class Group3Handler
    {
        private readonly Func<int> version;
        private readonly Action<byte, byte[]> push;

        public Group3Handler(Func<int> version, Action<byte, byte[]> push)
        {
            this.version = version;
            this.push = push;
        }

        public Reply Handle(byte cid, byte[] payload)
        {
            return Reply.Fail(Reply.UnknownCommand);
        }

        public byte[] ExportLayout()
        {
            return Array.Empty<byte>();
        }

        public void ImportLayout(byte[] layout)
        {
        }

        public void Reset()
        {
        }
    }
}
