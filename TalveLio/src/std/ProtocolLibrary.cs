using System;
using System.Threading;
using TelneLor.MobileGateway.Common;
using ValteMex.Logging;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.VisualC;
namespace std
{
    [NativeCppClass]
    [DebugInfoInPDB]
    [MiscellaneousBits(64)]
    internal struct CopyBase
    {
        [SpecialName]
        public unsafe static void CopyAssign(CopyBase* target, CopyBase* source)
        {
            Module1.bqr(target, source);
        }
    }
}
internal partial class Module1
{
    /// <summary>
    /// Right rotation around whereNode: its left child ptr takes its place, and whereNode becomes
    /// ptr's right child. The parent links must be rewired before the two final stores, or the tree
    /// loses a subtree.
    /// </summary>
    internal unsafe static void RotateTreeNode(std.NodeMap* map, std.fw._Node* whereNode)
    {
        std.fw._Node* ptr = (std.fw._Node*)(*(int*)Module1.LeftNode(whereNode));
        *(int*)Module1.LeftNode(whereNode) = *(int*)Module1.RightNode(ptr);
        // A sentinel child keeps its parent link unchanged; only a real node has its parent moved
        // to whereNode.
        if (*Module1.IsNilNode((std.fw._Node*)(*(int*)Module1.RightNode(ptr))) == 0)
        {
            *(int*)Module1.ParentNode((std.fw._Node*)(*(int*)Module1.RightNode(ptr))) = (int)whereNode;
        }
        *(int*)Module1.ParentNode(ptr) = *(int*)Module1.ParentNode(whereNode);
        // If whereNode was the root, the root pointer held through the head is updated; otherwise
        // the parent slot on whichever side held whereNode now points to ptr.
        if (whereNode != (std.fw._Node*)(*(int*)Module1.RootNode(map)))
        {
            if (whereNode != (std.fw._Node*)(*(int*)Module1.RightNode((std.fw._Node*)(*(int*)Module1.ParentNode(whereNode)))))
            {
                *(int*)Module1.LeftNode((std.fw._Node*)(*(int*)Module1.ParentNode(whereNode))) = (int)ptr;
            }
            else
            {
                *(int*)Module1.RightNode((std.fw._Node*)(*(int*)Module1.ParentNode(whereNode))) = (int)ptr;
            }
        }
        else
        {
            *(int*)Module1.RootNode(map) = (int)ptr;
        }
        *(int*)Module1.RightNode(ptr) = (int)whereNode;
        *(int*)Module1.ParentNode(whereNode) = (int)ptr;
    }
    internal unsafe static std.NodeMap.const_iterator* InitIteratorFromNode(std.NodeMap.const_iterator* iterator, std.fw._Node* node, std.NodeMap* map)
    {
        // The iterator is cleared first, then the node is set at offset 4 and the iterator is
        // bound to its map, so checked operations can compare against that map's head.
        Module1.InitIteratorBase((std.gl*)iterator);
        *(int*)((byte*)iterator + 4) = (int)node;
        if (map == null)
        {
            Module1._invalid_parameter_noinfo();
        }
        Module1.AdoptContainer((std._Iterator_base_aux*)iterator, (std._Container_base_aux*)map);
        return iterator;
    }
    internal unsafe static std.NodeMap.const_iterator* AdvanceIterator(std.NodeMap.const_iterator* iterator)
    {
        Module1.MoveNext(iterator);
        return iterator;
    }
    internal unsafe static std.fw._Node* GetIteratorNode(std.NodeMap.const_iterator* iterator)
    {
        return (std.fw._Node*)(*(int*)((byte*)iterator + 4));
    }
    internal unsafe static void MoveNext(std.NodeMap.const_iterator* iterator)
    {
        if (Module1.HasContainer((std._Iterator_base_aux*)iterator) == false)
        {
            Module1._invalid_parameter_noinfo();
        }
        // Stepping forward from the head (a sentinel) is invalid. A real right subtree leads to
        // its leftmost node; without one, the walk climbs while coming from a right child.
        if (*Module1.IsNilNode((std.fw._Node*)(*(int*)((byte*)iterator + 4))) != 0)
        {
            Module1._invalid_parameter_noinfo();
        }
        else if (*Module1.IsNilNode((std.fw._Node*)(*(int*)Module1.RightNode((std.fw._Node*)(*(int*)((byte*)iterator + 4))))) == 0)
        {
            *(int*)((byte*)iterator + 4) = (int)Module1.MinNode((std.fw._Node*)(*(int*)Module1.RightNode((std.fw._Node*)(*(int*)((byte*)iterator + 4)))));
        }
        else
        {
            std.fw._Node* ptr;
            for (; ; )
            {
                ptr = (std.fw._Node*)(*(int*)Module1.ParentNode((std.fw._Node*)(*(int*)((byte*)iterator + 4))));
                // Reaching the head while climbing means the iterator was on the last node, and it
                // becomes end().
                if (*Module1.IsNilNode(ptr) != 0)
                {
                    break;
                }
                if (*(int*)((byte*)iterator + 4) != *(int*)Module1.RightNode(ptr))
                {
                    break;
                }
                *(int*)((byte*)iterator + 4) = (int)ptr;
            }
            *(int*)((byte*)iterator + 4) = (int)ptr;
        }
    }
    internal unsafe static uint* GetNodeKey(std.fw._Node* node)
    {
        return (uint*)Module1.GetKeyPointer(Module1.GetNodeValue(node));
    }
    internal unsafe static std.NodeMap.iterator* InsertAtKey(std.NodeMap* map, std.NodeMap.iterator* result, uint* key)
    {
        Module1.InitIterator(result, Module1.FindLowerBound(map, key), map);
        return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool KeyLess(std.KeyCompare* compare, uint* left, uint* right)
    {
        // Keys are compared as unsigned 32-bit values, so 0xFFFFFFFF sorts after every other key.
        return *left < *right;
    }
    internal unsafe static std.ValueStorage* GetIteratorValue(std.NodeMap.iterator* iterator)
    {
        return Module1.DereferenceIterator((std.NodeMap.const_iterator*)iterator);
    }
    internal unsafe static std.ValueStorage* GetNodeValue(std.fw._Node* node)
    {
        // The stored value starts 12 bytes into a node, after the link fields; the key is its
        // first 32-bit word.
        return (std.ValueStorage*)((byte*)node + 12);
    }
    internal unsafe static uint GetSize(std.NodeMap* map)
    {
        return (uint)(*(int*)((byte*)map + 28));
    }
    internal unsafe static std.fw._Node* FindLowerBound(std.NodeMap* map, uint* key)
    {
        // Offset 24 of the map is the head node, and the map's root is reached through it, so the
        // search starts at the root and falls back to the head.
        std.fw._Node* ptr = (std.fw._Node*)(*(int*)Module1.RootNode(map));
        // The head node is returned when no key is at least as large as the one sought, which
        // makes the result equal to end().
        std.fw._Node* ptr2 = (std.fw._Node*)(*(int*)((byte*)map + 24));
        // A nonzero IsNilNode marks a sentinel leaf, so the loop stops when it walks off the tree.
        while (*Module1.IsNilNode(ptr) == 0)
        {
            // Keys smaller than the one sought send the search right; otherwise this node is the
            // best candidate so far and the search goes left. With keys 3, 5, 9 and key 5, the
            // result is the node holding 5; with key 10, it is the head.
            if (Module1.KeyLess((std.KeyCompare*)((byte*)map + 8), Module1.GetNodeKey(ptr), key) != false)
            {
                ptr = (std.fw._Node*)(*(int*)Module1.RightNode(ptr));
            }
            else
            {
                ptr2 = ptr;
                ptr = (std.fw._Node*)(*(int*)Module1.LeftNode(ptr));
            }
        }
        std.fw._Node* result = ptr2;
        return result;
    }
    internal unsafe static uint* GetKeyPointer(std.ValueStorage* value)
    {
        return (uint*)value;
    }
    internal unsafe static std.NodeMap.const_iterator* ResetIterator(std.NodeMap.const_iterator* iterator)
    {
        Module1.InitIteratorBase((std.gl*)iterator);
        *(int*)((byte*)iterator + 4) = 0;
        return iterator;
    }
    internal unsafe static std.ValueStorage* DereferenceIterator(std.NodeMap.const_iterator* iterator)
    {
        if (Module1.HasContainer((std._Iterator_base_aux*)iterator) == false)
        {
            Module1._invalid_parameter_noinfo();
        }
        // Offset 24 of the owning map holds the head (end) node, so dereferencing end() is refused
        // here rather than reading past the data.
        if (*(int*)((byte*)iterator + 4) == *(int*)((byte*)Module1.GetContainer((std._Iterator_base_aux*)iterator) + 24))
        {
            Module1._invalid_parameter_noinfo();
        }
        return Module1.GetNodeValue((std.fw._Node*)(*(int*)((byte*)iterator + 4)));
    }
    internal unsafe static std.NodeMap.const_iterator* StepBackIterator(std.NodeMap.const_iterator* iterator)
    {
        Module1.MoveBack(iterator);
        return iterator;
    }
    internal unsafe static uint GetCount(std.NodeMap* map)
    {
        return Module1.GetSizeValue((std.SizeHolder*)((byte*)map + 20));
    }
    internal unsafe static std.NodeMap.iterator* StepBackMutable(std.NodeMap.iterator* iterator)
    {
        Module1.StepBackIterator((std.NodeMap.const_iterator*)iterator);
        return iterator;
    }
    internal unsafe static void MoveBack(std.NodeMap.const_iterator* iterator)
    {
        if (Module1.HasContainer((std._Iterator_base_aux*)iterator) == false)
        {
            Module1._invalid_parameter_noinfo();
        }
        // Stepping back from end() moves to the rightmost node; an empty map leaves the iterator
        // on a sentinel, which is reported as invalid.
        if (*Module1.IsNilNode((std.fw._Node*)(*(int*)((byte*)iterator + 4))) != 0)
        {
            *(int*)((byte*)iterator + 4) = *(int*)Module1.RightNode((std.fw._Node*)(*(int*)((byte*)iterator + 4)));
            if (*Module1.IsNilNode((std.fw._Node*)(*(int*)((byte*)iterator + 4))) != 0)
            {
                Module1._invalid_parameter_noinfo();
            }
        }
        else if (*Module1.IsNilNode((std.fw._Node*)(*(int*)Module1.LeftNode((std.fw._Node*)(*(int*)((byte*)iterator + 4))))) == 0)
        {
            *(int*)((byte*)iterator + 4) = (int)Module1.MaxNode((std.fw._Node*)(*(int*)Module1.LeftNode((std.fw._Node*)(*(int*)((byte*)iterator + 4)))));
        }
        else
        {
            std.fw._Node* ptr;
            for (; ; )
            {
                ptr = (std.fw._Node*)(*(int*)Module1.ParentNode((std.fw._Node*)(*(int*)((byte*)iterator + 4))));
                if (*Module1.IsNilNode(ptr) != 0)
                {
                    break;
                }
                // Climb while coming from a left child; the first parent reached from its right is
                // the predecessor.
                if (*(int*)((byte*)iterator + 4) != *(int*)Module1.LeftNode(ptr))
                {
                    break;
                }
                *(int*)((byte*)iterator + 4) = (int)ptr;
            }
            // Climbing from the first element ends at the head, so stepping before begin() is
            // reported.
            if (*Module1.IsNilNode((std.fw._Node*)(*(int*)((byte*)iterator + 4))) != 0)
            {
                Module1._invalid_parameter_noinfo();
            }
            else
            {
                *(int*)((byte*)iterator + 4) = (int)ptr;
            }
        }
    }
    internal unsafe static void FreeMessageProcessor(MessageProcessorA* processor)
    {
        Module1.DestroyMessageProcessor((IMessageProcessor*)processor);
    }
    internal unsafe static void FreeMessageProcessorB(MessageProcessorB* processor)
    {
        Module1.DestroyMessageProcessor((IMessageProcessor*)processor);
    }
    internal unsafe static void SetWriteSocket(ClientInputProcessor* processor, CkSocketProxy* pWriteSocket)
    {
        *(int*)((byte*)processor + 8) = (int)pWriteSocket;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryReadKeyEvent(ClientInputProcessor* processor, CkSocket* pReadSocket, bool* bWorkflowComplete, MrcMessages._MSG_KEY_EVENT* message)
    {
        // A null read socket or an unset write socket (offset 8) ends the read with false before
        // any flag is set or any byte is read.
        if (pReadSocket == null || *(int*)((byte*)processor - 4 + 8) == 0)
        {
            return false;
        }
        // The byte at offset 12 raises the caller's completion flag but does not stop the read;
        // the event is still taken from the socket after this.
        if (*((byte*)processor - 4 + 12) != 0)
        {
            *(sbyte*)bWorkflowComplete = 1;
        }
        Module1.bxw((ClientInputProcessor*)((byte*)processor - 4));
        return Module1.ReadKeyEvent((CkSocketProxy*)(*(int*)((byte*)processor - 4 + 8)), message, 0, 0u);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryReadMouseEvent(ClientInputProcessor* processor, CkSocket* pReadSocket, bool* bWorkflowComplete, MrcMessages._MSG_MOUSE_EVENT* message)
    {
        if (pReadSocket == null || *(int*)((byte*)processor + 8) == 0)
        {
            return false;
        }
        if (*((byte*)processor + 12) != 0)
        {
            *(sbyte*)bWorkflowComplete = 1;
        }
        Module1.bxw(processor);
        return Module1.ReadMouseEvent((CkSocketProxy*)(*(int*)((byte*)processor + 8)), message, 0, 0u);
    }
    internal unsafe static ExecutivePtr* StoreExecutive(ExecutivePtr* target, ExecutivePtr* source)
    {
        IExecutive executive = null;
        executive = Module1.GetExecutive(source);
        // The target already holds a GCHandle value; only its Target is replaced, so it must have
        // been allocated before and not freed.
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)target);
        gcHandle.Target = executive;
        return target;
    }
    internal unsafe static TaskInfoPtr* StoreTaskInfo(TaskInfoPtr* target, TaskInfoPtr* source)
    {
        TalveLio.TaskInfo taskInfo = null;
        taskInfo = Module1.GetTaskInfo(source);
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)target);
        gcHandle.Target = taskInfo;
        return target;
    }
    internal static double SecondsDiff(long time1, long time2)
    {
        return Module1._difftime64(time1, time2);
    }
    internal unsafe static long GetCurrentTime(long* time)
    {
        return Module1._time64(time);
    }
    /// <summary>
    /// Progress callbacks are empty: nothing is aborted, and progress, lookups, and transfers are
    /// ignored.
    /// </summary>
    internal unsafe static void OnAbortCheck(CkSocketProgress* progress, bool* abort)
    {
    }
    internal unsafe static void OnPercentDone(CkSocketProgress* progress, int pctDone, bool* abort)
    {
    }
    internal unsafe static void OnProgressInfo(CkSocketProgress* progress, sbyte* name, sbyte* value)
    {
    }
    internal unsafe static void OnHostnameResolved(CkSocketProgress* progress, int objectId, sbyte* hostname, sbyte* ipAddress, [MarshalAs(UnmanagedType.U1)] bool success)
    {
    }
    internal unsafe static void OnConnected(CkSocketProgress* progress, int objectId, sbyte* hostname, int port, [MarshalAs(UnmanagedType.U1)] bool success)
    {
    }
    internal unsafe static void OnConnectionEstablished(CkSocketProgress* progress, int objectId, sbyte* ipAddress, int port, [MarshalAs(UnmanagedType.U1)] bool success)
    {
    }
    internal unsafe static void OnReverseLookup(CkSocketProgress* progress, int objectId, sbyte* ipAddress, sbyte* hostname, [MarshalAs(UnmanagedType.U1)] bool success)
    {
    }
    internal unsafe static void OnBytesSent(CkSocketProgress* progress, int objectId, int numBytes, [MarshalAs(UnmanagedType.U1)] bool success)
    {
    }
    internal unsafe static void OnBytesReceived(CkSocketProgress* progress, int objectId, byte* bytesReceived, uint numBytesReceived, [MarshalAs(UnmanagedType.U1)] bool success)
    {
    }
    internal unsafe static void OnStringReceived(CkSocketProgress* progress, int objectId, CkString* strReceived, [MarshalAs(UnmanagedType.U1)] bool success)
    {
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SendRawBytes(CkSocketProxy* proxy, byte* pByteData, uint szByteData)
    {
        // A proxy with no socket reports success, so sends made before a socket is attached are
        // dropped without error.
        if (*(int*)proxy == 0)
        {
            return true;
        }
        // A failed send is reported only when cnk also returns true for the socket; otherwise the
        // failure counts as success.
        if (!Module1.SendBytes((CkSocket*)(*(int*)proxy), pByteData, szByteData) && Module1.cnk((CkSocket*)(*(int*)proxy)))
        {
            return false;
        }
        return true;
    }
    [DebuggerStepThrough]
    internal unsafe static GcHandlePtr* AllocHandle(GcHandlePtr* handle)
    {
        *(int*)handle = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
        return handle;
    }
    [DebuggerStepThrough]
    internal unsafe static void FreeHandle(GcHandlePtr* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Free();
        *(int*)handle = 0;
    }
    [DebuggerStepThrough]
    internal unsafe static GcHandlePtr* SetHandleTarget(GcHandlePtr* handle, GatewayPerfMonInstance instance)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Target = instance;
        return handle;
    }
    internal unsafe static void TrimToAppDirectory(CCryptoPBE* pbe, char* szAppPath, int nSize)
    {
        Module1.GetModuleFileNameW(null, szAppPath, (uint)nSize);
        char* ptr = szAppPath;
        ptr += Module1.lstrlenW(szAppPath) - 1;
        // Walks back to the last backslash (char 92) and cuts the string right after it, leaving
        // the directory with its trailing separator. Example: "C:\app\x.exe" becomes "C:\app\". A
        // path with no backslash would run past the buffer start.
        while (*(ushort*)ptr != 92)
        {
            ptr--;
        }
        ptr++;
        *(ushort*)ptr = 0;
    }
    internal unsafe static void ResetPbeState(CCryptoPBE* pbe)
    {
        *(int*)((byte*)pbe + 8) = 0;
        *(int*)((byte*)pbe + 12) = 0;
        *(int*)((byte*)pbe + 16) = 0;
        *(int*)((byte*)pbe + 20) = 0;
        *(int*)((byte*)pbe + 24) = 0;
        *(int*)((byte*)pbe + 28) = 0;
        *(int*)((byte*)pbe + 32) = 0;
        *(int*)((byte*)pbe + 36) = 0;
        *(int*)((byte*)pbe + 40) = 0;
        *(int*)((byte*)pbe + 44) = 0;
        *(int*)((byte*)pbe + 48) = 0;
        *(int*)((byte*)pbe + 52) = 0;
    }
    internal unsafe static int IsPbeReady(CCryptoPBE* pbe)
    {
        // The field at offset 8 gates the others; when it is zero the state is cleared and 0 is
        // returned.
        if (*(int*)((byte*)pbe + 8) == 0)
        {
            Module1.ResetPbeState(pbe);
            return 0;
        }
        // Every field from offset 16 to 52 must be nonzero, and offset 8 as well; if any is zero
        // the whole state is wiped so a half-set object is never used.
        if (*(int*)((byte*)pbe + 16) == 0 || *(int*)((byte*)pbe + 20) == 0 || *(int*)((byte*)pbe + 24) == 0 || *(int*)((byte*)pbe + 28) == 0 || *(int*)((byte*)pbe + 32) == 0 || *(int*)((byte*)pbe + 36) == 0 || *(int*)((byte*)pbe + 40) == 0 || *(int*)((byte*)pbe + 48) == 0 || *(int*)((byte*)pbe + 52) == 0 || *(int*)((byte*)pbe + 44) == 0)
        {
            Module1.ResetPbeState(pbe);
            return 0;
        }
        return 1;
    }
    internal unsafe static int InitRsa(CCryptoRSA* rsa, int bUseFIPS)
    {
        *(int*)((byte*)rsa + 8) = bUseFIPS;
        int num = Module1.cau(rsa);
        int result;
        if (num == 0)
        {
            Module1.cav(rsa);
            result = num;
        }
        else
        {
            result = num;
        }
        return result;
    }
    internal unsafe static int GetFipsFlag(CCryptoRSA* rsa)
    {
        return *(int*)((byte*)rsa + 8);
    }
    internal unsafe static int GetRsaFlags(CCryptoRSA* rsa)
    {
        return *(int*)((byte*)rsa + 4);
    }
    internal unsafe static CCryptoPBE* GetPbeHandle(CryptoPBEWrapper* wrapper)
    {
        return (CCryptoPBE*)(*(int*)((byte*)wrapper + 28));
    }
    internal unsafe static CCryptoRSA* GetRsaHandle(CryptoRSAWrapper* wrapper)
    {
        return (CCryptoRSA*)(*(int*)((byte*)wrapper + 28));
    }
    internal unsafe static LogHandlePtr* AllocLogHandle(LogHandlePtr* handle, Log log)
    {
        *(int*)handle = (int)((IntPtr)GCHandle.Alloc(log)).ToPointer();
        return handle;
    }
    [DebuggerStepThrough]
    internal unsafe static void FreeLogHandle(LogHandlePtr* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Free();
        *(int*)handle = 0;
    }
    internal unsafe static Log GetLogFromHandle(LogHandlePtr* handle)
    {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        return (Log)gcHandle.Target;
    }
    internal unsafe static int StringCchCopyW(char* pszDest, uint cchDest, char* pszSrc)
    {
        // The destination may hold at most 2147483647 characters; a source copy is capped at one
        // less, which leaves room for the terminator.
        int num = Module1.ValidateDestBuffer(pszDest, cchDest, null, 2147483647u);
        if (num >= 0)
        {
            num = Module1.CopyStringBounded(pszDest, cchDest, null, pszSrc, 2147483646u);
        }
        return num;
    }
    internal unsafe static int MeasureStringBounded(char* psz, uint cchMax, uint* pcchLength)
    {
        int num = 0;
        uint num2 = cchMax;
        // With cchMax characters and no terminator, the result is E_INVALIDARG (-2147024809) and
        // the reported length is 0. Example: "abc" with cchMax 10 gives length 3.
        while (cchMax != 0u && *(ushort*)psz != 0)
        {
            psz++;
            cchMax -= 1u;
        }
        if (cchMax == 0u)
        {
            num = -2147024809;
        }
        if (pcchLength != null)
        {
            if (num >= 0)
            {
                *(int*)pcchLength = (int)(num2 - cchMax);
            }
            else
            {
                *(int*)pcchLength = 0;
            }
        }
        return num;
    }
    internal unsafe static int ValidateDestBuffer(char* pszDest, uint cchDest, uint* pcchDestLength, uint cchMax)
    {
        int num = 0;
        // A zero-sized destination or one larger than cchMax is rejected before any write.
        if (cchDest == 0u || cchDest > cchMax)
        {
            num = -2147024809;
        }
        if (pcchDestLength != null)
        {
            if (num >= 0)
            {
                num = Module1.MeasureStringBounded(pszDest, cchDest, pcchDestLength);
            }
            else
            {
                *(int*)pcchDestLength = 0;
            }
        }
        return num;
    }
    internal unsafe static int CopyStringBounded(char* pszDest, uint cchDest, uint* pcchNewDestLength, char* pszSrc, uint cchToCopy)
    {
        int num = 0;
        uint num2;
        for (num2 = 0u; ; num2 += 1u)
        {
            if (cchDest == 0u)
            {
                break;
            }
            if (cchToCopy == 0u)
            {
                break;
            }
            if (*(ushort*)pszSrc == 0)
            {
                break;
            }
            *(ushort*)pszDest = *(ushort*)pszSrc;
            pszDest++;
            pszSrc++;
            cchDest -= 1u;
            cchToCopy -= 1u;
        }
        // When the destination fills, the last copied character is overwritten by the terminator,
        // the count drops by one, and the result is insufficient buffer (-2147024774). The output
        // is always terminated because cchDest was checked to be nonzero.
        if (cchDest == 0u)
        {
            pszDest--;
            num2 -= 1u;
            num = -2147024774;
        }
        *(ushort*)pszDest = 0;
        if (pcchNewDestLength != null)
        {
            *(int*)pcchNewDestLength = (int)num2;
        }
        return num;
    }
    internal unsafe static Guid FromGUID(_GUID* guid)
    {
        // The 16-byte GUID is read as Data1 (32-bit), Data2, Data3 (16-bit), and eight bytes,
        // which matches the System.Guid constructor order.
        Guid result = new Guid((uint)(*(int*)guid), *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));
        return result;
    }
    internal unsafe static void MakeAppPath(char* szAppPath, int nSize)
    {
        char* ptr = null;
        Module1.GetModuleFileNameW(null, szAppPath, (uint)nSize);
        ptr = szAppPath;
        ptr += Module1.lstrlenW(szAppPath) - 1;
        while (*(ushort*)ptr != 92)
        {
            ptr--;
        }
        ptr++;
        *(ushort*)ptr = 0;
    }
    internal unsafe static void CopyHostName(AgentThreadInfo* info, std.HostNameString* sHostName)
    {
        Module1.AssignHostName(sHostName, (std.HostNameString*)((byte*)info + 8));
    }
    internal unsafe static int GetAgentPort(AgentThreadInfo* info)
    {
        return *(int*)((byte*)info + 36);
    }
    /// <summary>
    /// Copies every field out of the AgentThreadInfo and then deletes it. pObj must not be used
    /// after this call, and the copied handles now belong to the caller.
    /// </summary>
    internal unsafe static void ExtractAndFreeAgentThreadInfo(void* pObj, TaskInfoPtr* pTaskInfoPtr, ExecutivePtr* pIExecutivePtr, std.HostNameString* sHostName, int* iAgentPort, void** hAgentThreadInitialized)
    {
        AgentThreadInfo* ptr = (AgentThreadInfo*)pObj;
        Module1.CopyHostName(ptr, sHostName);
        *iAgentPort = Module1.GetAgentPort(ptr);
        // The task info handle sits at offset 0 and the executive at offset 4; both are copied
        // into the caller's handle slots, so those slots must already hold allocated GCHandles.
        Module1.StoreTaskInfo(pTaskInfoPtr, (TaskInfoPtr*)ptr);
        Module1.StoreExecutive(pIExecutivePtr, (ExecutivePtr*)((byte*)ptr + 4));
        *(int*)hAgentThreadInitialized = (int)Module1.GetAgentThreadInitializedEvent(ptr);
        AgentThreadInfo* ptr2 = ptr;
        if (ptr2 != null)
        {
            Module1.ReleaseAgentThreadInfo(ptr2, 1u);
        }
    }
    internal unsafe static void* ReleaseAgentThreadInfo(AgentThreadInfo* info, uint flags)
    {
        Module1.CleanupAgentThreadInfo(info);
        // Bit 1 of flags frees the memory as well as running cleanup; without it only cleanup
        // runs.
        if ((flags & 1u) != 0u)
        {
            Module1.delete((void*)info);
        }
        return (void*)info;
    }
    internal unsafe static TaskInfoCleanup* InitTaskInfoCleanup(TaskInfoCleanup* cleanup, TalveLio.TaskInfo pTaskInfo)
    {
        Module1.AllocTaskInfoHandle((TaskInfoPtr*)cleanup, pTaskInfo);
        return cleanup;
    }
    internal unsafe static TaskInfoPtr* AllocTaskInfoHandle(TaskInfoPtr* handle, TalveLio.TaskInfo taskInfo)
    {
        *(int*)handle = (int)((IntPtr)GCHandle.Alloc(taskInfo)).ToPointer();
        return handle;
    }
    internal unsafe static std.CertStorePtr* SetStorePointer(std.CertStorePtr* holder, CkCertStore* store)
    {
        *(int*)holder = (int)store;
        return holder;
    }
    internal unsafe static CkCertStore* GetCertStore(std.CertStorePtr* holder)
    {
        return Module1.ReadCertStorePointer(holder);
    }
    internal unsafe static CkCertStore* ReadCertStorePointer(std.CertStorePtr* holder)
    {
        return (CkCertStore*)(*(int*)holder);
    }
    internal unsafe static std.CertPtr* SetCertPointer(std.CertPtr* holder, CkCert* cert)
    {
        *(int*)holder = (int)cert;
        return holder;
    }
    internal unsafe static CkCert* GetCertPointer(std.CertPtr* holder)
    {
        return Module1.ReadCertPointer(holder);
    }
    internal unsafe static CkCert* ReadCertPointer(std.CertPtr* holder)
    {
        return (CkCert*)(*(int*)holder);
    }
    internal unsafe static ATL.CAtlException* SetExceptionHResult(ATL.CAtlException* exception, int hr)
    {
        *(int*)exception = hr;
        return exception;
    }
    internal unsafe static int ReleaseCriticalSection(ATL.CComCriticalSection* section)
    {
        Module1.DeleteCriticalSection((_RTL_CRITICAL_SECTION*)section);
        int bret = 0;
        return bret;
    }
    [SpecialName]
    internal unsafe static ATL.mx* AssignPtr(ATL.mx* target, ATL.mx* source)
    {
        Module1.cft((ATL.np*)target, *(int*)source);
        return target;
    }
    [SpecialName]
    internal unsafe static ATL.nc* AssignVariantRef(ATL.nc* target, ATL.nc* source)
    {
        Module1.AttachUnknown((ATL.nd*)target, (IUnknown*)(*(int*)source));
        return target;
    }
    internal unsafe static void ReleaseUnknownWrapper(ATL.nd* wrapper)
    {
        Module1.ReleaseUnknown((ATL.nq*)wrapper);
    }
    [SpecialName]
    internal unsafe static ATL.CComBSTR* AssignBstr(ATL.CComBSTR* target, ATL.CComBSTR* source)
    {
        *(int*)target = (int)Module1.CopyBstr(source);
        // A non-empty source whose copy comes back null means allocation failed, and E_OUTOFMEMORY
        // is raised. An empty source copies to null without error.
        if (Module1.IsBstrEmpty(source) == false && Module1.IsBstrEmpty(target) != false)
        {
            Module1.ThrowHResult(-2147024882);
        }
        return target;
    }
    internal unsafe static char* CopyBstr(ATL.CComBSTR* bstr)
    {
        if (Module1.IsBstrEmpty(bstr) != false)
        {
            return null;
        }
        if (*(int*)bstr != 0)
        {
            // The byte-length copy keeps embedded nulls and odd byte counts intact.
            return Module1.SysAllocStringByteLen((sbyte*)(*(int*)bstr), Module1.SysStringByteLen((char*)(*(int*)bstr)));
        }
        return Module1.SysAllocStringByteLen(null, 0u);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsBstrEmpty(ATL.CComBSTR* bstr)
    {
        return *(int*)bstr == 0;
    }
    [SpecialName]
    internal unsafe static ATL.CComVariant* AssignVariant(ATL.CComVariant* target, ATL.CComVariant* varSrc)
    {
        *(ushort*)target = 0;
        Module1.CopyVariantOrThrow(target, (tagVARIANT*)varSrc);
        return target;
    }
    internal unsafe static int CopyVariant(ATL.CComVariant* variant, tagVARIANT* pSrc)
    {
        return Module1.VariantCopy((tagVARIANT*)variant, pSrc);
    }
    internal unsafe static void CopyVariantOrThrow(ATL.CComVariant* variant, tagVARIANT* pSrc)
    {
        int num = Module1.CopyVariant(variant, pSrc);
        // On a failed copy the variant becomes VT_ERROR (10) carrying the HRESULT, and then the
        // error is raised.
        if (num < 0)
        {
            *(ushort*)variant = 10;
            *(int*)((byte*)variant + 8) = num;
            Module1.ThrowHResult(num);
        }
    }
    [SpecialName]
    internal unsafe static ATL.CHandle* AssignHandle(ATL.CHandle* target, ATL.CHandle* source)
    {
        *(int*)target = 0;
        Module1.SetHandleRaw(target, Module1.DetachHandle(source));
        return target;
    }
    internal unsafe static void SetHandleRaw(ATL.CHandle* handle, void* value)
    {
        *(int*)handle = (int)value;
    }
    internal unsafe static void* DetachHandle(ATL.CHandle* handle)
    {
        void* result = (void*)(*(int*)handle);
        *(int*)handle = 0;
        return result;
    }
    internal unsafe static ATL.CAtlReleaseManagedClassFactories* ToReleaseFactories(ATL.CAtlReleaseManagedClassFactories* factories)
    {
        return factories;
    }
    [SpecialName]
    internal unsafe static ATL.CRegKey* AssignRegKey(ATL.CRegKey* target, ATL.CRegKey* key)
    {
        *(int*)target = 0;
        *(int*)((byte*)target + 4) = *(int*)((byte*)key + 4);
        Module1.AttachRegKey(target, Module1.DetachRegKey(key));
        return target;
    }
    internal unsafe static HKEY__* DetachRegKey(ATL.CRegKey* key)
    {
        HKEY__* result = (HKEY__*)(*(int*)key);
        *(int*)key = 0;
        *(int*)((byte*)key + 4) = 0;
        return result;
    }
    internal unsafe static void AttachRegKey(ATL.CRegKey* key, HKEY__* hKey)
    {
        *(int*)key = (int)hKey;
        *(int*)((byte*)key + 4) = 0;
    }
    internal unsafe static void* GetStringBuffer(ATL.CStringData* data)
    {
        return (byte*)data + 16;
    }
    internal unsafe static void AddRefStringData(ATL.CStringData* data)
    {
        Module1.InterlockedIncrement((int*)((byte*)data + 12));
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsStringDataLocked(ATL.CStringData* data)
    {
        // A negative reference count marks the string buffer as locked; it must not be shared
        // through AddRef.
        return *(int*)((byte*)data + 12) < 0;
    }
    [SpecialName]
    internal unsafe static ATL.CFileTimeSpan* AssignFileTimeSpan(ATL.CFileTimeSpan* target, ATL.CFileTimeSpan* span)
    {
        *(long*)target = *(long*)span;
        return target;
    }
    internal unsafe static ATL.nd* AttachUnknown(ATL.nd* wrapper, IUnknown* unknown)
    {
        Module1.AssignUnknown((ATL.nq*)wrapper, unknown);
        return wrapper;
    }
    [SpecialName]
    internal unsafe static ATL.nn* AssignString(ATL.nn* target, ATL.nn* strSrc)
    {
        Module1.AssignStringData((ATL.oo*)target, (ATL.oo*)strSrc);
        return target;
    }
    [SpecialName]
    internal unsafe static ATL.oo* AssignStringData(ATL.oo* target, ATL.oo* strSrc)
    {
        Module1.SetStringBuffer(target, Module1.CloneStringHeader(Module1.GetStringDataHeader(strSrc)));
        return target;
    }
    internal unsafe static void ReleaseStringData(ATL.oo* str)
    {
        Module1.ReleaseStringHeader(Module1.GetStringDataHeader(str));
    }
    internal unsafe static void SetStringBuffer(ATL.oo* str, ATL.CStringData* pData)
    {
        *(int*)str = (int)Module1.GetStringBuffer(pData);
    }
    internal unsafe static ATL.CStringData* GetStringDataHeader(ATL.oo* str)
    {
        // Character data sits 16 bytes past its CStringData header, so the header is found by
        // stepping back 16 bytes and the buffer by stepping forward.
        return (ATL.CStringData*)(*(int*)str - 16);
    }
    internal unsafe static void CopyChars(char* pchDest, uint nDestLen, char* pchSrc, int nChars)
    {
        // Sizes are converted from characters to bytes (2 per wchar); the destination size bounds
        // the copy.
        Module1.memcpy_s((void*)pchDest, nDestLen * 2u, (void*)pchSrc, (uint)(nChars * 2));
    }
    internal static void ThrowOutOfMemory()
    {
        Module1.ThrowHResult(-2147024882);
    }
}
/// <summary>
/// Holds a Monitor on the given object from construction until Dispose. Use it in a using block so
/// the lock is released on every exit path. Disposing twice would call Exit again on a lock this
/// thread no longer holds.
/// </summary>
internal class Lock : IDisposable
{
    private object m_pObject;
    public Lock(object pObject)
    {
        this.m_pObject = pObject;
        Monitor.Enter(this.m_pObject);
    }
    private void Release()
    {
        Monitor.Exit(this.m_pObject);
    }
    /// <summary>
    /// Monitor.Exit must run on the thread that entered, so the lock is released only on explicit
    /// disposal and never from a finalizer.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Release();
        }
    }
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
