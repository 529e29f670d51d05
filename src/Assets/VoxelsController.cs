/*
 * Keeps every voxel of the model in one of three dictionaries keyed by grid position: colored,
 * clickable blocks; invisible but clickable spaces beside a block; and hidden, unclickable sleeps
 * held for reuse. A VoxelModel moves between these dictionaries instead of being destroyed, so
 * adding a block or space pulls from sleeps or spaces before building a new object from
 * prefabOfVoxel. Public editing calls (click, load, cut, paste, fill, replaying messages) change
 * blocks first, then recheck spaces around each touched position, and return the BeMessage built
 * for each change. Start must run before any other call, since it creates the dictionaries and
 * fetches the palette.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoxelsController : MonoBehaviour
{

    /// <summary>
    /// Palette component on the same GameObject; it supplies opaque and translucent materials by
    /// color number and gives the currently selected color number.
    /// </summary>
    ColorPalletModel colorPallet;
    /// <summary>
    /// Visible, clickable voxels on the BLOCK layer. The add and remove methods move an entry
    /// between blocks, spaces and sleeps rather than copy it, so a position sits in at most one of
    /// them.
    /// </summary>
    Dictionary<IntVector3, VoxelModel> blocks;
    /// <summary>
    /// Invisible but clickable voxels on the SPACE layer, kept at empty cells that have a block at
    /// one of their six face neighbors.
    /// </summary>
    Dictionary<IntVector3, VoxelModel> spaces;
    /// <summary>
    /// Hidden, unclickable voxels on the SLEEP layer, kept as a pool that addBlock and addSpace
    /// reuse before building a new VoxelModel.
    /// </summary>
    Dictionary<IntVector3, VoxelModel> sleeps;
    public GameObject prefabOfVoxel;

    // Use this for initialization
    void Start()
    {
        // The dictionaries stay null until this runs, so any public call made before Start throws.
        colorPallet = gameObject.GetComponent<ColorPalletModel>();

        blocks = new Dictionary<IntVector3, VoxelModel>();
        spaces = new Dictionary<IntVector3, VoxelModel>();
        sleeps = new Dictionary<IntVector3, VoxelModel>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Every voxel in all three dictionaries is refreshed, hidden sleeps included.
    /// </summary>
    public void reflesh()
    {
        foreach(KeyValuePair<IntVector3, VoxelModel> b in blocks)
        {
            b.Value.reflesh();
        }
        foreach (KeyValuePair<IntVector3, VoxelModel> s in spaces)
        {
            s.Value.reflesh();
        }
        foreach (KeyValuePair<IntVector3, VoxelModel> z in sleeps)
        {
            z.Value.reflesh();
        }
    }

    /// <summary>
    /// ブロックを全て削除する
    /// </summary>
    public List<BeMessage> initBlocks()
    {
        // Each block is removed with one DELETE message carrying its old color, then every space
        // is retired because no block remains for it to touch. With no blocks nothing changes and
        // an empty list returns.
        List<BeMessage> messages = new List<BeMessage>();
        if (blocks.Count != 0)
        {
            // Keys are copied first because removeBlock removes from blocks, and changing a
            // dictionary while enumerating its Keys throws InvalidOperationException.
            List<IntVector3> blockKeyList = new List<IntVector3>();
            foreach (IntVector3 key in blocks.Keys)
            {
                blockKeyList.Add(key);
            }
            foreach (IntVector3 v in blockKeyList)
            {
                messages.Add(new BeMessage(MessageOption.DELETE, v, blocks[v].NumberOfColor, -1).reflect());
                removeBlock(v);
            }
            // Spaces are cleared directly instead of through checkSpaces, since with no blocks
            // left every space would be removed anyway.
            List<IntVector3> spaceKeyList = new List<IntVector3>();
            foreach (IntVector3 key in spaces.Keys)
            {
                spaceKeyList.Add(key);
            }
            foreach (IntVector3 v in spaceKeyList)
            {
                removeSpace(v);
            }
        }
        return messages;
    }

    /// <summary>
    /// スライスモードに入ったときのブロックの表示・非表示を選択する
    /// </summary>
    public void resetView(BeMode mode, SliceShowOption option, IntVector3 sliceCenter)
    {
        if (blocks.Count == 0)
        {
            return;
        }
        // For a slice along X, Y or Z, the block's coordinate on that axis decides its look: the
        // center layer is opaque; the two adjacent layers are translucent, or hidden under
        // WITHOUT_OTHER; farther layers are translucent only under WITH_ALL and hidden otherwise.
        // Example: slice X at 5 with WITH_ASIDE leaves x=5 opaque, x=4 and x=6 translucent, and
        // x=3 hidden.
        switch (mode)
        {
            case BeMode.X:
                foreach (KeyValuePair<IntVector3, VoxelModel> block in blocks)
                {
                    if (block.Key.X == sliceCenter.X)
                    {
                        setBlockTransparency(block.Key, false);
                    }
                    else if (block.Key.X == sliceCenter.X - 1 || block.Key.X == sliceCenter.X + 1)
                    {
                        switch (option)
                        {
                            case SliceShowOption.WITHOUT_OTHER:
                                block.Value.Visible = false;
                                break;
                            case SliceShowOption.WITH_ASIDE:
                                setBlockTransparency(block.Key, true);
                                break;
                            case SliceShowOption.WITH_ALL:
                                setBlockTransparency(block.Key, true);
                                break;
                        }
                    }
                    else
                    {
                        switch (option)
                        {
                            case SliceShowOption.WITHOUT_OTHER:
                                block.Value.Visible = false;
                                break;
                            case SliceShowOption.WITH_ASIDE:
                                block.Value.Visible = false;
                                break;
                            case SliceShowOption.WITH_ALL:
                                setBlockTransparency(block.Key, true);
                                break;
                        }
                    }
                }
                break;
            // The same three-band rule as the X case, applied to the Y coordinate.
            case BeMode.Y:
                foreach (KeyValuePair<IntVector3, VoxelModel> block in blocks)
                {
                    if (block.Key.Y == sliceCenter.Y)
                    {
                        setBlockTransparency(block.Key, false);
                    }
                    else if (block.Key.Y == sliceCenter.Y - 1 || block.Key.Y == sliceCenter.Y + 1)
                    {
                        switch (option)
                        {
                            case SliceShowOption.WITHOUT_OTHER:
                                block.Value.Visible = false;
                                break;
                            case SliceShowOption.WITH_ASIDE:
                                setBlockTransparency(block.Key, true);
                                break;
                            case SliceShowOption.WITH_ALL:
                                setBlockTransparency(block.Key, true);
                                break;
                        }
                    }
                    else
                    {
                        switch (option)
                        {
                            case SliceShowOption.WITHOUT_OTHER:
                                block.Value.Visible = false;
                                break;
                            case SliceShowOption.WITH_ASIDE:
                                block.Value.Visible = false;
                                break;
                            case SliceShowOption.WITH_ALL:
                                setBlockTransparency(block.Key, true);
                                break;
                        }
                    }
                }
                break;
            // The same three-band rule again, on the Z coordinate.
            case BeMode.Z:
                foreach (KeyValuePair<IntVector3, VoxelModel> block in blocks)
                {
                    if (block.Key.Z == sliceCenter.Z)
                    {
                        setBlockTransparency(block.Key, false);
                    }
                    else if (block.Key.Z == sliceCenter.Z - 1 || block.Key.Z == sliceCenter.Z + 1)
                    {
                        switch (option)
                        {
                            case SliceShowOption.WITHOUT_OTHER:
                                block.Value.Visible = false;
                                break;
                            case SliceShowOption.WITH_ASIDE:
                                setBlockTransparency(block.Key, true);
                                break;
                            case SliceShowOption.WITH_ALL:
                                setBlockTransparency(block.Key, true);
                                break;
                        }
                    }
                    else
                    {
                        switch (option)
                        {
                            case SliceShowOption.WITHOUT_OTHER:
                                block.Value.Visible = false;
                                break;
                            case SliceShowOption.WITH_ASIDE:
                                block.Value.Visible = false;
                                break;
                            case SliceShowOption.WITH_ALL:
                                setBlockTransparency(block.Key, true);
                                break;
                        }
                    }
                }
                break;
            // Outside slicing, every block gets its opaque material back and becomes visible
            // again, undoing any earlier slice view.
            case BeMode.ADD:
            case BeMode.DEL:
                foreach (IntVector3 key in blocks.Keys)
                {
                    setBlockTransparency(key, false);
                }
                break;
        }
    }

    /// <summary>
    /// ブロックを半透明化する/元に戻す
    /// </summary>
    void setBlockTransparency(IntVector3 v, bool isTrans)
    {
        // The alpha of the shared material tells which material is on: 1.0 means opaque. A swap
        // happens only when the current state differs from the one asked for. The key must be in
        // blocks, or the indexer throws KeyNotFoundException.
        if (isTrans)
        {
            Color color = blocks[v].GameObjectOfView.renderer.sharedMaterial.color;
            if (color.a == 1.0f)
            {
                Material m;
                colorPallet.getTransMaterial(out m, blocks[v].NumberOfColor);
                blocks[v].setMaterial(ref m, blocks[v].NumberOfColor);
            }
        }
        else
        {
            if (blocks[v].GameObjectOfView.renderer.sharedMaterial.color.a != 1.0f) 
            {
                Material m;
                colorPallet.getMaterial(out m, blocks[v].NumberOfColor);
                blocks[v].setMaterial(ref m, blocks[v].NumberOfColor);
            }
        }
        // Visible is set in both branches, so a block hidden by an earlier slice view reappears
        // whether it ends opaque or translucent.
        blocks[v].Visible = true;
    }

    /// <summary>
    /// マテリアル付きでブロックを追加する。色番号指定。
    /// </summary>
    void addBlock(IntVector3 v,int color)
    {
        // A position already in blocks keeps its VoxelModel and is only repainted. Otherwise a
        // sleeping object is moved in first, then a space object, and a new VoxelModel is built
        // from prefabOfVoxel only when neither holds the position.
        if (blocks.ContainsKey(v))
        {
            // 既にあるブロックは色だけを塗り替える
        }
        else if (sleeps.ContainsKey(v))
        {
            blocks.Add(v, sleeps[v]);
            sleeps.Remove(v);
        }
        else if (spaces.ContainsKey(v))
        {
            blocks.Add(v, spaces[v]);
            spaces.Remove(v);
        }
        else
        {
            blocks.Add(v, new VoxelModel(v, prefabOfVoxel));
        }
        // Every branch reaches here, so a block always ends with the given color's opaque
        // material, clickable, visible and on the BLOCK layer.
        Material material;
        colorPallet.getMaterial(out material, color);
        blocks[v].setMaterial(ref material, color);
        blocks[v].Clickable = true;
        blocks[v].Visible = true;
        blocks[v].setLayer(ObjectLayer.BLOCK);
    }

    /// <summary>
    /// ブロックを削除する。
    /// </summary>
    void removeBlock(IntVector3 v)
    {
        // An absent position is ignored. The object is hidden, made unclickable and moved to
        // sleeps rather than destroyed; neighboring spaces are not touched here, so callers follow
        // with a space check.
        if (blocks.ContainsKey(v))
        {
            blocks[v].Clickable = false;
            blocks[v].Visible = false;
            sleeps.Add(v, blocks[v]);
            sleeps[v].setLayer(ObjectLayer.SLEEP);
            blocks.Remove(v);
        }
    }

    /// <summary>
    /// 空白ブロックを追加する。
    /// </summary>
    void addSpace(IntVector3 v)
    {
        // A block at the position takes precedence, so no space is made. Otherwise a sleeping
        // object is reused, an existing space kept, or a new object built; each case ends
        // invisible, clickable and on the SPACE layer.
        if (blocks.ContainsKey(v))
        {
            return;
        }
        if (sleeps.ContainsKey(v))
        {
            spaces.Add(v, sleeps[v]);
            sleeps.Remove(v);
        }
        else if (!spaces.ContainsKey(v))
        {
            spaces.Add(v, new VoxelModel(v, prefabOfVoxel));
        }
        spaces[v].Clickable = true;
        spaces[v].Visible = false;
        spaces[v].setLayer(ObjectLayer.SPACE);
    }

    /// <summary>
    /// 空白ブロックを削除する。
    /// </summary>
    void removeSpace(IntVector3 v)
    {
        // Mirror of removeBlock for spaces; an absent position is ignored.
        if (spaces.ContainsKey(v))
        {
            spaces[v].Clickable = false;
            spaces[v].Visible = false;
            sleeps.Add(v, spaces[v]);
            sleeps[v].setLayer(ObjectLayer.SLEEP);
            spaces.Remove(v);
        }
    }

    /// <summary>
    /// A position gets a space when a block sits at any of its six face neighbors and loses it
    /// otherwise. A block at v itself stays untouched: addSpace returns early and removeSpace finds
    /// nothing in spaces.
    /// </summary>
    void checkSpaceExistance(IntVector3 v)
    {
        if (blocks.ContainsKey(v.getXPlus(1)) || blocks.ContainsKey(v.getXPlus(-1)) || blocks.ContainsKey(v.getYPlus(1)) || blocks.ContainsKey(v.getYPlus(-1)) || blocks.ContainsKey(v.getZPlus(1)) || blocks.ContainsKey(v.getZPlus(-1)))
        {
            addSpace(v);
        }
        else
        {
            removeSpace(v);
        }
    }

    /// <summary>
    /// Rechecks v and its six face neighbors, the only cells whose space status can change when the
    /// block at v appears or disappears. Example: removing a lone block at (0,0,0) drops the spaces
    /// at (1,0,0), (-1,0,0) and the other four neighbors, since none now touches a block.
    /// </summary>
    void checkSpacesAroundOf(IntVector3 v)
    {
        checkSpaceExistance(v);
        checkSpaceExistance(v.getXPlus(1));
        checkSpaceExistance(v.getXPlus(-1));
        checkSpaceExistance(v.getYPlus(1));
        checkSpaceExistance(v.getYPlus(-1));
        checkSpaceExistance(v.getZPlus(1));
        checkSpaceExistance(v.getZPlus(-1));
    }

    /// <summary>
    /// Overlapping neighborhoods get checked more than once, which gives the same result each time
    /// because every check reads only blocks.
    /// </summary>
    void checkSpaces(List<IntVector3> vectors)
    {
        foreach (IntVector3 v in vectors)
        {
            checkSpacesAroundOf(v);
        }
    }

    /// <summary>
    /// 指定した色でブロックの色を変える。
    /// 無ければ作って+指定色で色付きにする。既にあれば、色を塗り替える。同じならば消す。
    /// 色を変更したら、そのメッセージを返す。
    /// </summary>
    BeMessage changeVoxel(IntVector3 v, int color)
    {
        // Example: a block of color 2 clicked with color 2 gives DELETE with old 2 and new -1;
        // clicked with color 3 it gives CHANGE from 2 to 3; an empty cell gives CREATE with old
        // -1. The -1 marks the side with no block.
        BeMessage message = new BeMessage();
        if (blocks.ContainsKey(v))
        {
            if (blocks[v].NumberOfColor == color)
            {
                message.set(MessageOption.DELETE, v, color, -1);
                removeBlock(v);
            }
            else
            {
                // The old color must be read here, before addBlock repaints the block.
                message.set(MessageOption.CHANGE, v, blocks[v].NumberOfColor, color);
                addBlock(v, color);
            }
        }
        else
        {
            message.set(MessageOption.CREATE, v, -1, color);
            addBlock(v, color);
        }
        return message.reflect();
    }

    /// <summary>
    /// ファイルロード時の専用メソッド。同じ色のブロックは消さずにそのまま残す。
    /// </summary>
    BeMessage loadVoxel(IntVector3 v, int color)
    {
        // Paste and fill also use this, so none of the three ever deletes a block. A matching
        // color still yields a CHANGE message whose old and new colors are equal, so each position
        // passed in produces one message.
        BeMessage message = new BeMessage();
        if (blocks.ContainsKey(v))
        {
            if (blocks[v].NumberOfColor == color)
            {
                message.set(MessageOption.CHANGE, v, color, color);
            }
            else
            {
                message.set(MessageOption.CHANGE, v, blocks[v].NumberOfColor, color);
                addBlock(v, color);
            }
        }
        else
        {
            message.set(MessageOption.CREATE, v, -1, color);
            addBlock(v, color);
        }
        return message.reflect();
    }

    /// <summary>
    /// ブロックを片手でクリックした際の処理
    /// </summary>
    public BeMessage clickVoxel(IntVector3 v)
    {
        // The palette's selected color is used, then spaces around the clicked cell are fixed,
        // since the block there may have appeared or vanished.
        int color = colorPallet.NumberOfSelectColor;
        BeMessage message = changeVoxel(v, color);
        checkSpacesAroundOf(v);
        return message;
    }

    /// <summary>
    /// ファイルを読み込む時の処理
    /// </summary>
    public List<BeMessage> loadMultiVoxels(Dictionary<IntVector3, IntColor> loaded)
    {
        // The palette's color dictionary is reset first, and each loaded IntColor is turned into a
        // palette number by searchAndAddColor before placement. Existing blocks outside the loaded
        // positions are not removed here.
        colorPallet.initDictionaryOfColor();
        List<BeMessage> messages = new List<BeMessage>();
        List<IntVector3> vectors = new List<IntVector3>();

        foreach (KeyValuePair<IntVector3, IntColor> pair in loaded)
        {
            int color = colorPallet.searchAndAddColor(pair.Value);
            messages.Add(loadVoxel(pair.Key, color));
            vectors.Add(pair.Key);
        }
        // Spaces are checked once after all placements instead of per voxel.
        checkSpaces(vectors);
        return messages;
    }

    /// <summary>
    /// メッセージを反映する時の処理
    /// </summary>
    BeMessage doAsMessage(BeMessage message)
    {
        // Applies a message's target state: CREATE and CHANGE both go through addBlock with
        // message.ColorNumber, and DELETE removes the block. Spaces are left to the caller.
        switch (message.Option)
        {
            case MessageOption.CREATE:
                addBlock(message.Position, message.ColorNumber);
                break;
            case MessageOption.DELETE:
                removeBlock(message.Position);
                break;
            case MessageOption.CHANGE:
                addBlock(message.Position, message.ColorNumber);
                break;
        }
        return message.reflect();
    }

    public BeMessage doAsSingleMessage(BeMessage message)
    {
        BeMessage m = doAsMessage(message);
        // The space check runs after the message is applied, so it sees the block's new state.
        checkSpacesAroundOf(message.Position);
        return m;
    }

    public List<BeMessage> doAsMultiMessages(List<BeMessage> messages)
    {
        if (messages.Count > 0)
        {
            List<BeMessage> retMessages = new List<BeMessage>();
            List<IntVector3> vector = new List<IntVector3>();
            foreach (BeMessage message in messages)
            {
                retMessages.Add(doAsMessage(message));
                vector.Add(message.Position);
            }
            // Spaces are checked after every message is applied, so each check sees blocks created
            // later in the list too.
            checkSpaces(vector);
            return retMessages;
        }
        else
        {
            return new List<BeMessage>();
        }
    }

    public List<BeMessage> cut(IntVector3 start, IntVector3 end)
    {
        List<BeMessage> retMessages = new List<BeMessage>();
        List<IntVector3> vector = new List<IntVector3>();
        // Walks every cell of the inclusive box from start to end. If a start component is larger
        // than end's, that axis loops zero times and nothing is cut. Example: start (0,0,0) and
        // end (1,1,0) visit four cells, and each block found is removed with a DELETE message
        // carrying its color.
        for (int i = start.X; i <= end.X; i++)
        {
            for (int j = start.Y; j <= end.Y; j++)
            {
                for (int k = start.Z; k <= end.Z; k++)
                {
                    IntVector3 v = new IntVector3(i, j, k);
                    if (blocks.ContainsKey(v))
                    {
                        retMessages.Add(new BeMessage(MessageOption.DELETE, v, blocks[v].NumberOfColor, -1).reflect());
                        removeBlock(v);
                        vector.Add(v);
                    }
                }
            }
        }
        checkSpaces(vector);
        return retMessages;
    }

    public Dictionary<IntVector3, int> copy(IntVector3 start, IntVector3 end)
    {
        // Records only occupied cells, keyed by their offset from start. Example: a block at
        // (5,6,7) with start (4,4,4) is stored at (1,2,3).
        Dictionary<IntVector3, int> retBlocks = new Dictionary<IntVector3, int>();
        for (int i = start.X; i <= end.X; i++)
        {
            for (int j = start.Y; j <= end.Y; j++)
            {
                for (int k = start.Z; k <= end.Z; k++)
                {
                    IntVector3 v = new IntVector3(i, j, k);
                    if (blocks.ContainsKey(v))
                    {
                        retBlocks.Add(new IntVector3(v.X - start.X, v.Y - start.Y, v.Z - start.Z), blocks[v].NumberOfColor);
                    }
                }
            }
        }
        return retBlocks;
    }

    public List<BeMessage> paste(IntVector3 basis, Dictionary<IntVector3, int> rect)
    {
        List<BeMessage> retMessages = new List<BeMessage>();
        List<IntVector3> vector = new List<IntVector3>();
        foreach (KeyValuePair<IntVector3, int> pair in rect)
        {
            // Each offset is added to basis and the color number is placed as stored. An existing
            // block of the same color stays; other colors are repainted; cells empty in the copy
            // leave whatever lies under them.
            IntVector3 v = basis.plus(pair.Key);
            retMessages.Add(loadVoxel(v, pair.Value));
            vector.Add(v);
        }
        checkSpaces(vector);
        return retMessages;
    }

    public List<BeMessage> fill(IntVector3 start, IntVector3 end)
    {
        List<BeMessage> retMessages = new List<BeMessage>();
        List<IntVector3> vector = new List<IntVector3>();
        // Puts the selected color into every cell of the inclusive box through loadVoxel, giving
        // one message per cell.
        for (int i = start.X; i <= end.X; i++)
        {
            for (int j = start.Y; j <= end.Y; j++)
            {
                for (int k = start.Z; k <= end.Z; k++)
                {
                    IntVector3 v = new IntVector3(i, j, k);
                    retMessages.Add(loadVoxel(v, colorPallet.NumberOfSelectColor));
                    vector.Add(v);
                }
            }
        }
        checkSpaces(vector);
        return retMessages;
    }

    public Dictionary<IntVector3,IntColor> getBlocks()
    {
        // The color comes from each block's current shared material, not its palette number, so a
        // block left translucent by a slice view reports the translucent material's color.
        Dictionary<IntVector3, IntColor> map = new Dictionary<IntVector3, IntColor>();
        foreach (KeyValuePair<IntVector3, VoxelModel> entry in blocks)
        {
            map.Add(entry.Key, new IntColor(entry.Value.GameObjectOfView.renderer.sharedMaterial.color));
        }
        return map;
    }

    public void getBlocks(out Dictionary<IntVector3, VoxelModel> blocks)
    {
        // Hands out the live dictionary itself, so changes made through it alter this controller's
        // blocks.
        blocks = this.blocks;
    }

    public int getColorAt(IntVector3 v)
    {
        // -1 means no block, the same value messages use for a missing color.
        if (blocks.ContainsKey(v))
        {
            return blocks[v].NumberOfColor;
        }
        else
        {
            return -1;
        }
    }

}
