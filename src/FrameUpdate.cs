/*
 * Declares the frame task callback signature, the contract for objects updated in frame slices
 * that keep a task count, and two update layers.
 */
using UnityEngine;

public delegate void FrameTaskDelegate(FrameTask pTask, int pExtraFrameDelta);

public interface IFrameObject : IGuidObject
{
    int aUpdateFrameSliceIdx { get; }
    int aTaskCount { get; set; }
}

public enum FrameUpdateLayer : int
{
    Layer0 = 0,
    Layer1,
}
