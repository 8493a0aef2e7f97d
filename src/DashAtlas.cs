/*
 * Stores a level's tile grid as ItemType cells indexed [x, y], with a side table of linked cells:
 * each key packs a source cell (x in the high 32 bits, y in the low 32) and maps to the
 * AtlasPosition of its pair. The editing calls SetAtlasItem, FillAtlas, FillAtlasRect and
 * PasteAtlasRect keep that table in step by dropping or rewriting the links of cells they
 * overwrite. CopyAtlasRect and PasteAtlasRect move a region together with its links, translating
 * coordinates. Save writes width, height, link count, the grid row by row, then the links, in the
 * order Load(byte[]) reads back.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

public class DashAtlas {
    public const float gridSize = LevelManager.GRID_SIZE;
    private int width, height;
    private ItemType[,] atlas;
    private Dictionary<long, AtlasPosition> linkedPositions;

    public int Width { get { return width; } }
    public int Height{ get { return height; } }

    Color565 background = new Color565(128, 128, 128);
    Color565 ground = new Color565(0, 0, 0);
    Color565 pipe = new Color565(64, 64, 64);
    Color565 jelly = new Color565(184, 49, 196);
    Color565 notTouchable = new Color565(255, 0, 0);
    Color565 touchable = new Color565(0, 255, 0);
    Color565 touchableGlass = new Color565(0, 224, 192);

    public DashAtlas(int width, int height) {
        this.width = width;
        this.height = height;
        atlas = new ItemType[width, height];
        linkedPositions = new Dictionary<long, AtlasPosition>();
    }
    
    /// <summary>
    /// With keepValues, the overlapping corner is copied and links whose target position (the
    /// dictionary value) lies at or beyond the new width or height are removed. Without it, the
    /// grid becomes an empty one of the new size and every link is cleared.
    /// </summary>
    public void Resize(int width, int height, bool keepValues = true) {
        if (keepValues) {
            ItemType[,] newAtlas = new ItemType[width, height];
            int oldWidth = this.atlas.GetLength(0);
            int oldHeight = this.atlas.GetLength(1);

            int minWidth = Mathf.Min(width, oldWidth);
            int minHeight = Mathf.Min(height, oldHeight);

            for (int i = 0; i < oldWidth; i++) {
                for (int j = 0; j < oldHeight; j++) {
                    if (i < minWidth && j < minHeight) {
                        newAtlas[i, j] = this.atlas[i, j];
                    }
                }
            }
            this.width = width;
            this.height = height;
            this.atlas = newAtlas;

            // Keys are collected first and removed afterwards because a Dictionary cannot be
            // modified while it is being enumerated.
            List<long> remList = new List<long>();
            foreach (var kp in linkedPositions) {
                if (kp.Value.x >= width || kp.Value.y >= height) { // пара не в области выделения
                    remList.Add(kp.Key);
                }
            }
            foreach (var key in remList) { linkedPositions.Remove(key);} // удаляем пару
        }
        else {
            this.atlas = new ItemType[width, height];
            this.width = width;
            this.height = height;
            this.linkedPositions.Clear();
        }
    }

    /// <summary>
    /// Takes the other atlas's grid array and link dictionary by reference, so later edits through
    /// either object show up in both; Clone gives an atlas with its own array and dictionary.
    /// </summary>
    public void Set(DashAtlas other) {
        this.width = other.width;
        this.height = other.height;
        this.atlas = other.atlas;
        this.linkedPositions = other.linkedPositions;
    }

    /// <summary>
    /// The grid array is duplicated with Array.Clone, and the link dictionary is rebuilt with new
    /// AtlasPosition objects made from the originals, so the result has its own array and
    /// dictionary.
    /// </summary>
    public DashAtlas Clone() {
        DashAtlas res = new DashAtlas(width, height);
        res.atlas = (ItemType[,]) atlas.Clone();
        foreach (var val in linkedPositions) {
            res.linkedPositions.Add(val.Key, new AtlasPosition(val.Value));
        }
        return res;
    }

    /// <summary>
    /// Out-of-range coordinates return ItemType.Null instead of throwing, which lets
    /// GetAtlasNeighbors query cells past the grid edge.
    /// </summary>
    public ItemType GetAtlasItem(int x, int y) {
        if (x >= 0 && x < width &&
            y >= 0 && y < height) return atlas[x, y];
        else return ItemType.Null;
    }

    /// <summary>
    /// Returns true only when an in-range cell actually changes type; writing the same type or an
    /// outside cell changes nothing and returns false. A changed cell also loses its link entry.
    /// </summary>
    public bool SetAtlasItem(int x, int y, ItemType type) {
        if (x >= 0 && x < width &&
            y >= 0 && y < height) {
            if (atlas[x, y] != type) {
                atlas[x, y] = type;
                DelLinkedAtlasPosition(x, y); // убираем участие в парных
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike GetAtlasItem, the indexer does no bounds check, so coordinates outside the grid throw
    /// IndexOutOfRangeException.
    /// </summary>
    public ItemType this[int x, int y] {
        get { return atlas[x, y]; }
    }

    /// <summary>
    /// Top is y + 1 and bottom is y - 1, so y grows upward; a neighbour beyond the edge comes back
    /// as ItemType.Null through GetAtlasItem.
    /// </summary>
    public NeigboursType GetAtlasNeighbors(int x, int y) {
        var cb = new NeigboursType { 
            left = ItemType.Null,
            right = ItemType.Null,
            top = ItemType.Null,
            bottom = ItemType.Null
        };
        int lx = x - 1;
        int rx = x + 1;
        int uy = y + 1;
        int dy = y - 1;
        cb.left = GetAtlasItem(lx, y);
        cb.right = GetAtlasItem(rx, y);
        cb.top = GetAtlasItem(x, uy);
        cb.bottom = GetAtlasItem(x, dy);
        return cb;
    }

    /// <summary>
    /// Reads the w-by-h block starting at (x, y) with no clamping, so the whole rectangle must lie
    /// inside the grid; a zero or negative w or h returns true.
    /// </summary>
    public bool IsAtlasRectEmpty(int x, int y, int w, int h) {
        for (int dx = x; dx < x+w; dx++) {
            for (int dy = y; dy < y+h; dy++) {
                if (atlas[dx, dy] != ItemType.Null) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The rectangle must lie inside this atlas because cells are read without bounds checks. Links
    /// whose source cell falls inside are copied, with both source and target shifted by (-x, -y).
    /// </summary>
    public DashAtlas CopyAtlasRect(int x, int y, int width, int height) {
        DashAtlas res = new DashAtlas(width, height); // выделеннная прямоугоьная область
        ItemType[,] resAtlas = res.atlas;
        for (int dy = 0; dy < height; dy++) {
            for (int dx = 0; dx < width; dx++) {
                resAtlas[dx, dy] = this.atlas[x + dx, y + dy];
            }
        }

        int maxx = width-1; // максимальные координаты текущего Atlas
        int maxy = height-1;

        // во всей области ищем все парные ячейки и добавляем их в новый DashAtlas
        foreach (var val in this.linkedPositions) {
            long key = val.Key;
            // Unpacks the key into source x and y and makes them local to the rectangle. Example:
            // the key for (7, 3), copied from x=5, y=2, gives px=2, py=1.
            int px = (int)((key >> 32) & 0xFFFFFFFF) - x;
            int py = (int)((key >> 0) & 0xFFFFFFFF) - y;
            
            if (px >= 0 && px < width && py >= 0 && py < height) {
                AtlasPosition pos = val.Value;
                int targetX =pos.x - x;
                int targetY = pos.y - y;
                // maxx and maxy only grow, so they end at the furthest link target to the right
                // and above; a target left of or below the rectangle gets negative local
                // coordinates and causes no growth.
                if (targetX > maxx) maxx = targetX;
                if (targetY > maxy) maxy = targetY;
                res.SetLinkedAtlasPosition(px, py, new AtlasPosition(targetX, targetY));
            }
        }

        // Example: a 3x3 copy with a link target at local (4, 1) gives maxx=4, so the result is
        // resized with keepValues to 5x3; the copied cells stay, and the link survives because 4 <
        // 5.
        if( maxx >= width || maxy >= height ) // может парная была вывалена в возникший квадрат. меняем квадрат
            res.Resize(maxx >= width ? maxx + 1 : width, maxy >= height ? maxy + 1 : height);

        return res;
    }

    /// <summary>
    /// Writes other's cells at offset (x, y), clipped to this grid. Null source cells are skipped,
    /// so pasting overlays the area rather than clearing it. For each written cell, a source link
    /// is copied with its target shifted by (x, y); otherwise any link already at the destination
    /// is removed.
    /// </summary>
    public void PasteAtlasRect( int x, int y, DashAtlas other ) {
        ItemType[,] atlas = other.atlas;
        for (int dy = 0; dy < other.Height; dy++) {
            for (int dx = 0; dx < other.Width; dx++) {
                if(x + dx >= 0 && x + dx < width && y + dy >= 0 && y + dy < height) {
                    ItemType item = atlas[dx, dy];
                    AtlasPosition pair = other.GetLinkedAtlasPosition(dx, dy);
                    if (item != ItemType.Null) {
                        if (pair != null) {
                            SetLinkedAtlasPosition(x + dx, y + dy, new AtlasPosition(pair.x + x, pair.y + y));
                        }
                        else {
                            DelLinkedAtlasPosition(x + dx, y + dy); // убираем участие в парных
                        }
                        this.atlas[x + dx, y + dy] = item;
                    }   
                }
            }
        }
    }

    /// <summary>
    /// Scanline flood fill of the 4-connected region whose cells share the start cell's type; the
    /// start cell must be inside the grid. When the start cell already has the replacement type it
    /// returns false at once, since filled cells would still match the target and the loop would
    /// never finish.
    /// </summary>
    public bool FillAtlas(int x, int y, ItemType replacement){
        ItemType target = atlas[x, y];
        if (target == replacement) return false;
        // Link entries inside the region are deleted only when the start cell itself has a link.
        bool linked = GetLinkedAtlasPosition(x, y) != null;
        Stack<AtlasPosition> points = new Stack<AtlasPosition>();
        points.Push(new AtlasPosition(x, y));
        AtlasPosition lnPoint;
        bool spanDown, spanUp;
        // Each popped seed is filled rightward from its x, then leftward from x - 1, stopping at a
        // cell of another type or at the grid edge.
        do {
            lnPoint = points.Pop();
            spanDown = false;
            spanUp = false;
            for (x = lnPoint.x; x < width && atlas[x, lnPoint.y] == target; x++) {
                if (linked) {
                    DelLinkedAtlasPosition(x, lnPoint.y);
                }

                this.atlas[x, lnPoint.y] = replacement;
            
                // spanDown records that a seed has already been pushed for the current run of
                // target cells in the row below, and it resets when that run breaks. Example: a
                // row below reading T T X T pushes seeds at the first and fourth cells only.
                // spanUp does the same for the row above.
                if (lnPoint.y > 0 && atlas[x, lnPoint.y - 1] == target) {
                    if (!spanDown) {
                        points.Push(new AtlasPosition(x, lnPoint.y - 1));
                        spanDown = true;
                    }
                }
                else if (spanDown) {
                    spanDown = false;
                }
                if (lnPoint.y < height - 1 && atlas[x, lnPoint.y + 1] == target) {
                    if (!spanUp) {
                        points.Push(new AtlasPosition(x, lnPoint.y + 1));
                        spanUp = true;
                    }
                }
                else if (spanUp) {
                    spanUp = false;
                }
            }
            // The flags are reset so the leftward pass pushes its own seeds for the runs it meets
            // above and below.
            spanDown = false;
            spanUp = false;
            for (x = lnPoint.x - 1; x >= 0 && atlas[x, lnPoint.y] == target; x--){
                
                if (linked) {
                    DelLinkedAtlasPosition(x, lnPoint.y);
                }
                this.atlas[x, lnPoint.y] = replacement;
            
                if (lnPoint.y > 0 && atlas[x, lnPoint.y - 1] == target) {
                    if (!spanDown) {
                        points.Push(new AtlasPosition(x, y = lnPoint.y - 1));
                        spanDown = true;
                    }
                }
                else if (spanDown) {
                    spanDown = false;
                }
                if (lnPoint.y < height - 1 && atlas[x, lnPoint.y + 1] == target) {
                    if (!spanUp) {
                        points.Push(new AtlasPosition(x, y = lnPoint.y + 1));
                        spanUp = true;
                    }
                }
                else if (spanUp) {
                    spanUp = false;
                }
            }
        } while (points.Count > 0);
        return true;
    }

    /// <summary>
    /// Cells outside the grid are skipped, so the rectangle may extend past the edges; every
    /// written cell loses its link entry whether or not its type changes.
    /// </summary>
    public void FillAtlasRect(int x, int y, int width, int height, ItemType type) {
        for (int cy = y; cy < y + height; cy++) {
            for (int cx = x; cx < x + width; cx++) {
                if (cx >= 0 && cx < this.width && cy >= 0 && cy < this.height) {
                        DelLinkedAtlasPosition(cx, cy);
                        this.atlas[cx, cy] = type;
                }
            }
        }
    }

    /// <summary>
    /// All link helpers build the same key: x shifted into the high 32 bits, with y masked to 32
    /// bits so a negative y does not sign-extend over x. A missing key gives null.
    /// </summary>
    public AtlasPosition GetLinkedAtlasPosition(int x, int y) {
        var key = ((long)x << 32) | (y & 0xFFFFFFFFL);
        AtlasPosition value = null;
        linkedPositions.TryGetValue(key, out value);

        return value;
    }

    public void DelLinkedAtlasPosition(int x, int y) {
        var key = ((long)x << 32) | (y & 0xFFFFFFFFL);
        linkedPositions.Remove(key);
    }

    /// <summary>
    /// Replaces any existing entry, so a cell holds at most one link.
    /// </summary>
    public void SetLinkedAtlasPosition(int x, int y, AtlasPosition position) {
        var key = ((long)x << 32) | (y & 0xFFFFFFFFL);
        if (linkedPositions.ContainsKey(key))
        { linkedPositions[key] = position; }
        else { linkedPositions.Add(key, position); }
    }

    public int LinkedAtlasPositionCount {
        get { return linkedPositions.Count; }
    }

    /// <summary>
    /// One byte per cell, row by row, at index y * width + x; e.g. in a 3-wide grid, cell (1, 2)
    /// lands at index 7.
    /// </summary>
    public byte[] AtlasToByteArray() { // по y потом по х
        byte[] buffer = new byte[atlas.Length];
        
        for (int j = 0, i = 0; j < height; j++) {
            for (int k = 0; k < width; k++) {
                buffer[i] = (byte)atlas[k, j];
                i++;
            }
        }

        return buffer;
    }

    /// <summary>
    /// Reads column by column from offset + x * height + y, the transposed order of
    /// AtlasToByteArray; e.g. with height 4, cell (2, 1) comes from offset + 9. It returns without
    /// changes when fewer than width*height bytes follow offset.
    /// </summary>
    public void AtlasFromByteArrayYX(byte[] data, int offset = 0) { // по у потом по х
        if (data.Length - offset < width*height) return;

        for (int j = 0; j < width; j++) {
            for (int i = 0; i < height; i++) {
                atlas[j, i] = (ItemType)data[offset + j*height + i];
            }
        }
    }

    /// <summary>
    /// Uses the same row-by-row order that AtlasToByteArray and Save write: offset + x + y * width.
    /// </summary>
    public void AtlasFromByteArrayXY(byte[] data, int offset = 0) { // по х потом по у
        if (data.Length - offset < width*height) return;

        for (int j = 0; j < height; j++) {
            for (int i = 0; i < width; i++) {
                atlas[i, j] = (ItemType)data[offset + i + j*width];
            }
        }
    }

    /// <summary>
    /// Each link takes 8 bytes: a 4-byte key with source x in its upper 16 bits and y in its lower
    /// 16, followed by target x and y as 2-byte shorts, all in BitConverter's platform byte order.
    /// Coordinates must fit in 16 bits to round-trip.
    /// </summary>
    public byte[] LinkedPositionsToByteArray() {
        int offset = 0;
        byte[] buf;
        byte[] buffer = new byte[linkedPositions.Count*(4+2+2)];
        foreach (var val in linkedPositions) {
            // in short x
            buf = BitConverter.GetBytes((uint)((val.Key >> 16) & 0xFFFF0000 | (val.Key >> 0) & 0xFFFF)); // 4
            Array.Copy(buf, 0, buffer, offset, buf.Length); 
            offset += buf.Length; 

            buf = BitConverter.GetBytes((short)val.Value.x); // 2
            Array.Copy(buf, 0, buffer, offset, buf.Length); 
            offset += buf.Length; 

            buf = BitConverter.GetBytes((short)val.Value.y); // 2
            Array.Copy(buf, 0, buffer, offset, buf.Length); 
            offset += buf.Length; 
        }
        return buffer;
    }

    /// <summary>
    /// T picks the record layout: int reads the 8-byte records that LinkedPositionsToByteArray
    /// writes, and long reads 16-byte records holding a full 8-byte key and two 4-byte target
    /// coordinates. Any other T reads nothing. Entries are added with Add, so a key that is already
    /// present throws ArgumentException.
    /// </summary>
    public void LinkedPositionsfromByteArray<T>(byte[] data, int count, int offset = 0) where T : struct {
        int lp;
        int step;
        uint key;
        int pairX, pairY;
        if (typeof(T) == typeof(int)) {
            step = 8; //4+2+2
            for (lp = offset; lp < offset + count*step; lp+=step) {
                key = BitConverter.ToUInt32(data, lp); // 4
                pairX = BitConverter.ToInt16(data, lp+4); // 2
                pairY = BitConverter.ToInt16(data, lp+4+2); // 2
                // Moves the upper 16 bits back to bits 32-47 and keeps the lower 16 bits as y;
                // e.g. 0x00050009 gives the key for (5, 9).
                var fullKey = ((long)(key & 0xFFFF0000) << 16) | ((key & 0x0000FFFF) << 0);
                linkedPositions.Add(fullKey, new AtlasPosition(pairX, pairY));
            }
            return;
        }
        if (typeof(T) == typeof(long)) {
            step = 8 + 8; //8+4+4
            for (lp = offset; lp < offset + count*step; lp+=step) {
                long fullKey = BitConverter.ToInt64(data, lp);
                pairX = BitConverter.ToInt32(data, lp+8);
                pairY = BitConverter.ToInt32(data, lp+8+4);
                linkedPositions.Add(fullKey, new AtlasPosition(pairX, pairY));
            }
            return;
        }
    }

    /// <summary>
    /// Reads the whole file and hands it to Load(byte[]); file errors from File.ReadAllBytes reach
    /// the caller.
    /// </summary>
    public static DashAtlas Load(string path) { 
        byte[] arr = File.ReadAllBytes(path);
        if (arr != null) {
            return Load(arr);
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// Creates the directory if needed and overwrites any existing file. Layout: width, height and
    /// link count as 4-byte ints, then width*height cell bytes row by row, then 8 bytes per link.
    /// </summary>
    public void Save(string path) {
        string directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory)) {
            Directory.CreateDirectory(directory);
        }
        using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite)) {
            fs.Write(BitConverter.GetBytes(width), 0, 4);
            fs.Write(BitConverter.GetBytes(height), 0, 4);
            fs.Write(BitConverter.GetBytes(linkedPositions.Count), 0, 4);

            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    fs.WriteByte((byte)atlas[x, y]);
                }
            }

            var arr = LinkedPositionsToByteArray();
            fs.Write(arr, 0, arr.Length);
        }
    }

    /// <summary>
    /// Returns null when a header size is negative or claims more bytes than the buffer holds; the
    /// products are computed as long so large sizes cannot overflow the checks. Example: a 10x5
    /// atlas with 3 links needs 12 + 50 + 24 = 86 bytes. A buffer shorter than 12 bytes throws from
    /// BitConverter before these checks run.
    /// </summary>
    public static DashAtlas Load(byte[] data) {
        int offset = 0;
        int aw = BitConverter.ToInt32(data, offset);
        offset += 4;
        int ah = BitConverter.ToInt32(data, offset);
        offset += 4;
        int lpCount = BitConverter.ToInt32(data, offset);
        offset += 4;

        if (aw < 0 || ah < 0 || (long)aw * ah > data.Length - offset) {
            return null;
        }
        if (lpCount < 0 || (long)lpCount * 8 > data.Length - offset - (long)aw * ah) {
            return null;
        }

        DashAtlas atlas = new DashAtlas(aw, ah);
        atlas.AtlasFromByteArrayXY(data, offset);
        offset += aw*ah;
        atlas.LinkedPositionsfromByteArray<int>(data, lpCount, offset);
        
        return atlas;
    }
}
