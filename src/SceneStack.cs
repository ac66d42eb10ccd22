/*
 * A ring buffer of 16 history entries: position indexes the top entry, and count holds how many
 * are valid, capped at 16. A 17th push overwrites the oldest entry. Clear only resets count and
 * leaves position and the slots as they are.
 */
using UnityEngine;

public sealed class SceneStack {
    private const int Capacity = 16;
    private readonly SceneHistory.Data[] history;
    private int position;
    private int count;

    public SceneStack() {
        this.history = new SceneHistory.Data[Capacity];
        this.position = 0;
        this.count = 0;
    }

    public SceneHistory.Data CurrentScene {
        get {
            return (this.count == 0) ? null : this.history[this.position];
        }
    }

    public SceneHistory.Data PreviousScene {
        get {
            // The previous slot wraps around, so with position 0 this reads slot (0 + 16 - 1) % 16
            // = 15.
            return (count <= 1) ? null : this.history[(this.position + Capacity - 1) % Capacity];
        }
    }

    public int Count {
        get { return this.count; }
    }

    /// <summary>
    /// Position advances before the write, so the first push after construction lands in slot 1.
    /// </summary>
    public void Push(SceneHistory.Data scene) {
        this.Increment();

        // カウントは上限値で飽和
        if (this.count < Capacity) {
            this.count++;
        }

        // 現在の位置に書き込む
        this.history[this.position] = scene;
    }

    public SceneHistory.Data Pop() {
        if (this.count == 0) {
            return null;
        }

        var scene = this.history[position];
        // The old top slot is left in place and not cleared. Moving back from position 0 gives (0
        // + 15) % 16 = 15.
        this.Decrement();

        // カウントは0で飽和
        this.count--;

        return scene;
    }

    public void Clear() {
        this.count = 0;
    }

    void Increment() {
        this.position++;
        this.position %= Capacity;
    }

    void Decrement() {
        this.position += Capacity - 1;
        this.position %= Capacity;
    }

}
