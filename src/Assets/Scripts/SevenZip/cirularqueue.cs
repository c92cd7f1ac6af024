/*
 * Fixed-size byte ring buffer in which front is the next read index and rear is the next write
 * index. One slot is always left empty so that rear == front means empty, which limits the buffer
 * to MaxSize-1 bytes. Add2Queue appends as many bytes as fit, GetQueueDate consumes bytes, and
 * PreGetQueueDate copies bytes without moving front.
 */
using UnityEngine;


public class cirularqueue
{
	public byte[] Data;
	public int front;
	public int rear;
	public int MaxSize;

	public cirularqueue(int size)
	{
		MaxSize = size;
		Data = new byte[MaxSize];
		front = 0;
		rear = 0;
	}

	//判断队列是否为满 
	public bool IsFull()
	{
		if ((rear + 1) % MaxSize == front) return true;
		else return false;
	}

	//判断队列是否为空
	public bool IsEmpty()
	{
		if (rear == front) return true;
		else return false;
	}


	// 获得空间大小// (留一个空位区分满和空, 最多存 MaxSize - 1)
	public int GetFreeDateNum()
	{
		// Wrapped example: with MaxSize 8, front 6 and rear 2, there are 6-2-1 = 3 free bytes and
		// 4 used.
		if (IsFull())
			return 0;
		else if (IsEmpty())
			return MaxSize - 1;
		else if (rear > front)
			return MaxSize - 1 - (rear - front);
		else
			return front - rear - 1;

	}


	//获得数据大小	//
	public int GetUseDateNum()
	{
		return MaxSize - 1 - GetFreeDateNum();
	}

	// 入队列 
	bool Enque(byte x)
	{
		if (IsFull()) return false;
		Data[rear] = x;
		rear = (rear + 1) % MaxSize;
		return true;
	}

	//出队列
	byte Getque()
	{
		byte t = Data[front];
		front = (front + 1) % MaxSize;
		return t;
	}


	//整组数据入队列 请确保足够容量 没有做到安全检测，否则将丢失数据

	// 返回入队列成功数量，失败返回0
	public int Add2Queue(byte[] rdate, int offset, int size)
	{
		int count = 0;
		for (int i = 0; i < size; i++)
		{
			// Copying stops at the first full slot; the bytes after that point are not stored, so
			// the caller must check the returned count.
			if (!Enque(rdate[i + offset])) break;
			count++;
		}

		return count;
	}

	public bool GetQueueDate(byte[] rdate, int leng)
	{
		// The read is all-or-nothing: when fewer than leng bytes are stored, nothing is consumed
		// and false is returned.
		if (GetUseDateNum() < leng)
			return false;

		for (int i = 0; i < leng; i++)
		{
			if (!IsEmpty())
			{
				rdate[i] = Getque();
			}
		}


		return true;
	}



	byte PreGetque(int index)
	{
		// The index wraps modulo MaxSize, so front+i past the end of Data reads from the start of
		// the array.
		byte t = Data[index % MaxSize];

		return t;
	}

	public bool PreGetQueueDate(byte[] rdate, int leng)
	{
		if (GetUseDateNum() < leng)
			return false;

		for (int i = 0; i < leng; i++)
		{
			if (!IsEmpty())
			{
				rdate[i] = PreGetque(front + i);
			}
		}

		return true;
	}
}
