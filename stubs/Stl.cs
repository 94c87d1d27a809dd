// Stand-in for the MSVC STL internals the program calls: container proxies with their iterator chains,
// and holders whose storage (the pointer at offset 0) is freed and nulled.
using System.Runtime.InteropServices;

namespace std
{
    internal struct _Container_proxy
    {
        internal long m_pCont;
        internal long m_pFirstIter;
    }

    internal struct AllocatorBase { }
    internal struct ArrayBlock { }
    internal struct ArrayHolder { }
    internal struct BlockHolder { }
    internal struct BsonArrayAllocator { }
    internal struct BucketHolder { }
    internal struct BufferHolder { }
    internal struct ByteAllocator { }
    internal struct ClearableBuffer { }
    internal struct ContainerAllocator { }
    internal struct ContainerBase { }
    internal struct ContainerProxyHolder { }
    internal struct EntryArray { }
    internal struct FieldMetaAllocator { }
    internal struct HandleBlock { }
    internal struct IteratorBase { }
    internal struct IteratorHolder { }
    internal struct MemoryHolder { }
    internal struct NodeAllocator { }
    internal struct PairHolder { }
    internal struct PairStorage { }
    internal struct PointerAllocator { }
    internal struct PointerBlock { }
    internal struct PoolHolder { }
    internal struct QueueHolder { }
    internal struct RecordSetHandle { }
    internal struct RequestArrayAllocator { }
    internal struct RequestPointerAllocator { }
    internal struct StorageBlock { }
    internal struct StorageHolder { }
}

internal partial class Module1
{
    // Frees the storage whose pointer stands at offset 0 of the holder, and nulls it.
    private unsafe static void FreeHeldStorage(void* holder)
    {
        NativeMemory.Free(*(void**)holder);
        *(void**)holder = null;
    }

    internal unsafe static long AllocateContainerProxy(std.AllocatorBase* al)
    {
        std._Container_proxy* proxy = (std._Container_proxy*)NativeMemory.AllocZeroed(16);
        proxy->m_pCont = (long)al;
        return (long)proxy;
    }

    internal unsafe static void FreeContainerProxy(std.ContainerAllocator* container, std.AllocatorBase* al)
    {
        OrphanAll((std.ContainerProxyHolder*)container);
        FreeHeldStorage(container);
    }

    internal unsafe static void OrphanAll(std.ContainerProxyHolder* holder)
    {
        if (*(long*)holder != 0L)
        {
            OrphanAll(*(long*)holder);
        }
    }

    // An iterator is { proxy, next iterator }: each one in the chain loses its proxy.
    internal unsafe static void OrphanAll(long proxy)
    {
        std._Container_proxy* p = (std._Container_proxy*)proxy;
        for (long* iter = (long*)p->m_pFirstIter; iter != null; iter = (long*)iter[1])
        {
            iter[0] = 0L;
        }
        p->m_pFirstIter = 0L;
    }

    internal unsafe static void DestroyRecordSetHandle(std.RecordSetHandle* self)
    {
        FreeHeldStorage(self);
    }

    internal unsafe static void DestroyIteratorBase(std.IteratorBase* self)
    {
        FreeHeldStorage(self);
    }

    internal unsafe static void DestroyIteratorBase(long self)
    {
        FreeHeldStorage((void*)self);
    }

    internal unsafe static void DestroyStorageBlock(std.StorageBlock* self)
    {
        FreeHeldStorage(self);
    }

    internal unsafe static void DestroyStorageBlock(long self)
    {
        FreeHeldStorage((void*)self);
    }

    internal unsafe static void DestroyArrayBlock(std.ArrayBlock* self)
    {
        FreeHeldStorage(self);
    }

    internal unsafe static void DestroyArrayBlock(long self)
    {
        FreeHeldStorage((void*)self);
    }

    internal unsafe static void DestroyPointerBlock(std.PointerBlock* self)
    {
        FreeHeldStorage(self);
    }

    internal unsafe static void DestroyPointerBlock(long self)
    {
        FreeHeldStorage((void*)self);
    }

    internal unsafe static void DestroyHandleBlock(std.HandleBlock* self)
    {
        FreeHeldStorage(self);
    }

    internal unsafe static void ClearPairStorage(std.PairStorage* self)
    {
        FreeHeldStorage(self);
    }

    internal unsafe static void ReleaseBlock(CollectionBlock* self)
    {
        FreeHeldStorage(self);
    }

    internal unsafe static FCHttpRequest*** CopyRequestRange(FCHttpRequest*** _First, FCHttpRequest*** _Last, FCHttpRequest*** _Dest)
    {
        long count = _Last - _First;
        memmove(_Dest, _First, (ulong)(count * 8L));
        return _Dest + count;
    }
}
