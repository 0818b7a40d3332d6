using System;

namespace StructList
{
    /// <summary>
    /// A grid coordinate; a value type, so equal coordinates are equal dictionary keys.
    /// </summary>
    [Serializable]
    public struct Coor
    {
        public int x;
        public int y;

        public Coor(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// The open sides of a block.
    /// </summary>
    [Serializable]
    public struct ColorDir
    {
        public bool isUp;
        public bool isLeft;
        public bool isRight;
        public bool isDown;

        public ColorDir(bool isUp, bool isLeft, bool isRight, bool isDown)
        {
            this.isUp = isUp;
            this.isLeft = isLeft;
            this.isRight = isRight;
            this.isDown = isDown;
        }
    }
}
