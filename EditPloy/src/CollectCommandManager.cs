/*
 * Keeps a bounded undo/redo history of BaseCommand objects in a static linked list, with a cursor
 * node on the command that the next undo will revoke. ForwardCommand appends a command, first
 * discarding any undone commands after the cursor and then the oldest ones past the cap.
 * RevokeCommand calls Revoke on the cursor and steps it back, and RecoveryCommand steps forward
 * and calls Recovery. Both do nothing until DownAssetController reports loaded, and all state is
 * static and shared.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectCommandManager
{
    //命令最大长度
    public static int maxCommandCout = 16;
    //存储的命令的双向链表
    public static LinkedList<BaseCommand> linkedListCommand = new LinkedList<BaseCommand>();
    //当前的要撤销的节点
    private static LinkedListNode<BaseCommand> currRevokeNode = null;
    public static LinkedListNode<BaseCommand> CurNode
    {
        get
        {
            return currRevokeNode;
        }
        set
        {
            currRevokeNode = value;
        }
    }
    //能否恢复
    private static bool canRecovery = false;
    /// <summary>
    /// 记录节点添加
    /// </summary>
    /// <param name="commandNode">命令节点</param>
    private static void AddNode(BaseCommand commandNode)
    {
        //如果当前撤销节点不为空且添加节点的操作（撤销之后进行了操作）
        if (currRevokeNode != null)
        {
            //如果撤销节点不是尾节点时
            while (currRevokeNode != linkedListCommand.Last)
            {
                //就先将最后一个节点移除
                BaseCommand removedCommand = linkedListCommand.Last.Value;
                linkedListCommand.RemoveLast();
                CommandEvent.InvokeRemoveLinkEvent(removedCommand);
            }
        }
        //否则则清空所有的命令节点
        else
        {
            // A null cursor means nothing is recorded or every command was undone, so the whole
            // list is dropped, and unlike the trimming paths no remove event is raised here.
            linkedListCommand.Clear();
        }

        //如果足够长则移除前面的命令
        if (linkedListCommand.Count >= maxCommandCout)
        {
            int count = linkedListCommand.Count;
            // Trims so the list ends at exactly the cap after the add: with count 16 and cap 16
            // the loop runs once, leaving 15, then the add makes 16.
            for (int i = 0; i < (count - maxCommandCout) + 1; i++)
            {
                BaseCommand removedCommand = linkedListCommand.First.Value;
                linkedListCommand.RemoveFirst();
                CommandEvent.InvokeRemoveLinkEvent(removedCommand);
            }
        }


        if (linkedListCommand.Count <= 0)
        {
            linkedListCommand.AddFirst(commandNode);
        }
        else
        {
            linkedListCommand.AddLast(commandNode);
        }

        //最后将当前节点设置为添加的节点
        currRevokeNode = linkedListCommand.Last;
        //此时肯定不能恢复
        canRecovery = false;
        // Only incremented here, never reset by undo, redo or Clear.
        curnodenum++;
    }

    public static void ForwardCommand(BaseCommand command)
    {
        AddNode(command);
    }
    public static int curnodenum = 0;
    /// <summary>
    /// 执行撤销（就是调用当前节点的撤销函数）
    /// </summary>
    public static void RevokeCommand()
    {
        if (!DownAssetController.Loaded())
        {
            return;
        }
        if (linkedListCommand.Count > 0)
        {
            // A null cursor means every command is already undone.
            if (currRevokeNode == null) return;
            currRevokeNode.Value.Revoke();
            //撤销节点要向前移
            currRevokeNode = currRevokeNode.Previous;
            //此时可以恢复
            canRecovery = true;
        }
    }

    /// <summary>
    /// 执行恢复
    /// </summary>
    public static void RecoveryCommand()
    {
        if (!DownAssetController.Loaded())
        {
            return;
        }
        if (canRecovery == false) return;
        if (linkedListCommand.Count > 0)
        {
            // After everything was undone, redo restarts from the first command.
            if (currRevokeNode == null)
            {
                currRevokeNode = linkedListCommand.First;
                currRevokeNode.Value.Recovery();
            }
            else
            {
                currRevokeNode = currRevokeNode.Next;
                currRevokeNode.Value.Recovery();
            }
            // Once the cursor reaches the newest command, further redo is blocked.
            if (currRevokeNode.Next == null)
            {
                canRecovery = false;
            }

        }
        else
        {
            canRecovery = false;
        }
    }
    /// <summary>
    /// 清空序列
    /// </summary>
    public static void Clear()
    {
        // A null cursor makes the next ForwardCommand take the clearing branch.
        currRevokeNode = null;
        if (linkedListCommand.Count > 0)
        {
            linkedListCommand.Clear();
        }
    }

    /// <summary>
    /// 移除家具命令
    /// </summary>
    public static void RemoveAllFunitureCommand()
    {
    }

}
