/*
 * Stand-in for the CAD host's drawing database: objects held in memory by handle, symbol tables
 * for blocks and layers, block definitions and references with attributes, and the civil layer's
 * named collections. ReadDwgFile reads a plain text drawing, one item a line:
 *   LAYER name | BLOCK name, then ATTDEF tag [default text] lines, then END |
 *   SURFACE name | PARTLIST name | ALIGNMENTSTYLE, ALIGNMENTLABELSET, PROFILESTYLE,
 *   PROFILELABELSET, PROFILEVIEWSTYLE or PROFILEVIEWBANDSET name.
 * Blank lines and lines starting with # are passed over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite, ForNotify }

    public enum DuplicateRecordCloning { Ignore, Replace }

    public struct ObjectId
    {
        internal readonly Database db;
        internal readonly long handle;

        internal ObjectId(Database db, long handle)
        {
            this.db = db;
            this.handle = handle;
        }

        public Database Database { get { return db; } }

        public bool IsNull { get { return db == null; } }

        public static bool operator ==(ObjectId a, ObjectId b) { return a.db == b.db && a.handle == b.handle; }

        public static bool operator !=(ObjectId a, ObjectId b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is ObjectId && (ObjectId)obj == this; }

        public override int GetHashCode() { return handle.GetHashCode(); }
    }

    /// <summary>
    /// A list of ids that, as on the host, enumerates its items as objects.
    /// </summary>
    public class ObjectIdCollection : CollectionBase
    {
        public int Add(ObjectId id) { return List.Add(id); }
    }

    /// <summary>
    /// The map of source to copied ids that a clone fills on the host; this stand-in fills none.
    /// </summary>
    public class IdMapping
    {
    }

    public class DBObject : IDisposable
    {
        public ObjectId Id { get; internal set; }

        public bool IsErased { get; private set; }

        public void Erase() { IsErased = true; }

        /// <summary>
        /// A copy of this object, not yet in any database.
        /// </summary>
        internal virtual DBObject Copy()
        {
            DBObject copy = (DBObject)MemberwiseClone();
            copy.Id = new ObjectId();
            return copy;
        }

        public void Dispose() { }
    }

    public class Entity : DBObject
    {
    }

    public class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
    }

    /// <summary>
    /// The objects that a block definition or a table owns, listed without the erased ones.
    /// </summary>
    class OwnedIds
    {
        readonly List<ObjectId> ids = new List<ObjectId>();

        internal ObjectId Add(Database db, DBObject obj)
        {
            ids.Add(db.Add(obj));
            return obj.Id;
        }

        internal IEnumerator<ObjectId> GetEnumerator()
        {
            return ids.FindAll(id => !id.db.objects[id.handle].IsErased).GetEnumerator();
        }
    }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        readonly OwnedIds entities = new OwnedIds();

        public bool IsLayout { get; internal set; }

        public bool IsAnonymous { get { return Name.StartsWith("*") && !IsLayout; } }

        public ObjectId AppendEntity(Entity entity)
        {
            return entities.Add(Id.Database, entity);
        }

        public IEnumerator<ObjectId> GetEnumerator() { return entities.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        readonly OwnedIds records = new OwnedIds();

        public bool Has(string name)
        {
            return Find(name) != null;
        }

        public ObjectId this[string name]
        {
            get
            {
                SymbolTableRecord record = Find(name);
                if (record == null)
                    throw new Runtime.Exception(ErrorStatus.KeyNotFound);
                return record.Id;
            }
        }

        internal SymbolTableRecord Find(string name)
        {
            foreach (ObjectId id in this)
            {
                SymbolTableRecord record = (SymbolTableRecord)id.db.objects[id.handle];
                if (string.Equals(record.Name, name, StringComparison.OrdinalIgnoreCase))
                    return record;
            }
            return null;
        }

        internal ObjectId Add(SymbolTableRecord record)
        {
            return records.Add(Id.Database, record);
        }

        public IEnumerator<ObjectId> GetEnumerator() { return records.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class BlockTable : SymbolTable
    {
    }

    public class LayerTable : SymbolTable
    {
    }

    public class AttributeDefinition : Entity
    {
        public string Tag { get; set; }

        public string TextString { get; set; }
    }

    public class AttributeReference : Entity
    {
        public string Tag { get; set; }

        public string TextString { get; set; }

        /// <summary>
        /// Takes the definition's tag and default text.
        /// </summary>
        public void SetAttributeFromBlock(AttributeDefinition definition, Matrix3d transform)
        {
            // The transform argument is ignored here; on the host it also places the attribute by
            // the reference's transform.
            Tag = definition.Tag;
            TextString = definition.TextString;
        }
    }

    public class AttributeCollection : IEnumerable<ObjectId>
    {
        readonly BlockReference owner;
        readonly List<ObjectId> ids = new List<ObjectId>();

        internal AttributeCollection(BlockReference owner)
        {
            this.owner = owner;
        }

        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            owner.Id.Database.Add(attribute);
            ids.Add(attribute.Id);
            return attribute.Id;
        }

        public IEnumerator<ObjectId> GetEnumerator() { return ids.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
            AttributeCollection = new AttributeCollection(this);
        }

        public Point3d Position { get; set; }

        public ObjectId BlockTableRecord { get; private set; }

        public AttributeCollection AttributeCollection { get; private set; }

        public string Name { get { return ((BlockTableRecord)BlockTableRecord.db.objects[BlockTableRecord.handle]).Name; } }

        /// <summary>
        /// Always false in this stub, so DynamicBlockTableRecord below gives the reference's own
        /// definition; on the host a reference to a dynamic block reports true, and that property
        /// names the dynamic block's definition.
        /// </summary>
        public bool IsDynamicBlock { get { return false; } }

        public ObjectId DynamicBlockTableRecord { get { return BlockTableRecord; } }

        /// <summary>
        /// Holds only the position, as a displacement; the host's block transform also carries the
        /// reference's scale, rotation and normal.
        /// </summary>
        public Matrix3d BlockTransform { get { return Matrix3d.Displacement(Position); } }
    }

    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return GetObject(id, mode, false);
        }

        /// <summary>
        /// The open mode is not checked in this stub: an object opened ForRead can still be
        /// changed, where the host throws when an object that is not open for write is modified.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            DBObject obj;
            if (id.IsNull || !id.db.objects.TryGetValue(id.handle, out obj))
                throw new Runtime.Exception(ErrorStatus.NullObjectId);
            if (obj.IsErased && !openErased)
                throw new Runtime.Exception(ErrorStatus.WasErased);
            return obj;
        }

        /// <summary>
        /// Objects join the database when they are appended, so there is nothing more to record.
        /// </summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
        }

        /// <summary>
        /// Commit and Dispose do nothing here, so every change stays in the database whether or not
        /// it was committed; on the host, disposing an uncommitted transaction undoes its changes.
        /// </summary>
        public void Commit() { }

        public void Dispose() { }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction() { return new Transaction(); }

        /// <summary>
        /// Works in this stub with no transaction started; on the host this call opens the object
        /// through the top transaction and needs one to be active.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            return new Transaction().GetObject(id, mode, openErased);
        }
    }

    public class Database : IDisposable
    {
        internal readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        internal readonly Dictionary<string, List<ObjectId>> civil = new Dictionary<string, List<ObjectId>>();
        long nextHandle = 1;

        static readonly string[] civilKinds = { "SURFACE", "PARTLIST", "ALIGNMENTSTYLE", "ALIGNMENTLABELSET", "PROFILESTYLE", "PROFILELABELSET", "PROFILEVIEWSTYLE", "PROFILEVIEWBANDSET" };

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager();
            Clear();
            if (buildDefaultDrawing)
                ((LayerTable)objects[LayerTableId.handle]).Add(new LayerTableRecord { Name = "0" });
        }

        public TransactionManager TransactionManager { get; private set; }

        public ObjectId BlockTableId { get; private set; }

        public ObjectId LayerTableId { get; private set; }

        public ObjectId CurrentSpaceId { get; private set; }

        internal BlockTable Blocks { get { return (BlockTable)objects[BlockTableId.handle]; } }

        internal ObjectId Add(DBObject obj)
        {
            obj.Id = new ObjectId(this, nextHandle++);
            objects[obj.Id.handle] = obj;
            return obj.Id;
        }

        void Clear()
        {
            objects.Clear();
            civil.Clear();
            foreach (string kind in civilKinds)
                civil[kind] = new List<ObjectId>();
            BlockTableId = Add(new BlockTable());
            LayerTableId = Add(new LayerTable());
            CurrentSpaceId = Blocks.Add(new BlockTableRecord { Name = "*Model_Space", IsLayout = true });
            Blocks.Add(new BlockTableRecord { Name = "*Paper_Space", IsLayout = true });
        }

        public void ReadDwgFile(string fileName, FileShare shareMode, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName))
                throw new Runtime.Exception(ErrorStatus.FileNotFound);
            Clear();
            BlockTableRecord block = null;
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                int space = line.IndexOf(' ');
                string keyword = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
                string name = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (keyword == "END" && block != null)
                    block = null;
                else if (keyword == "ATTDEF" && block != null && name.Length > 0)
                {
                    string[] parts = name.Split(new[] { ' ' }, 2);
                    block.AppendEntity(new AttributeDefinition { Tag = parts[0], TextString = parts.Length > 1 ? parts[1] : "" });
                }
                else if (block != null || name.Length == 0)
                    throw new Runtime.Exception(ErrorStatus.BadDwgFile);
                else if (keyword == "BLOCK")
                {
                    block = new BlockTableRecord { Name = name };
                    Blocks.Add(block);
                }
                else if (keyword == "LAYER")
                    ((LayerTable)objects[LayerTableId.handle]).Add(new LayerTableRecord { Name = name });
                else if (civil.ContainsKey(keyword))
                    civil[keyword].Add(Add(Civil.CivilNamedObject.Create(keyword, name)));
                else
                    throw new Runtime.Exception(ErrorStatus.BadDwgFile);
            }
            if (block != null)
                throw new Runtime.Exception(ErrorStatus.BadDwgFile);
        }

        /// <summary>
        /// Copies the given block definitions of this database, with their entities, into the
        /// block table ownerId names. A definition of the same name there is kept as it is
        /// (Ignore) or has its entities replaced by the copied ones (Replace).
        /// </summary>
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId ownerId, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            Database target = ownerId.db;
            BlockTable table = (BlockTable)target.objects[ownerId.handle];
            foreach (ObjectId id in identifiers)
            {
                BlockTableRecord source = (BlockTableRecord)objects[id.handle];
                BlockTableRecord copy = (BlockTableRecord)table.Find(source.Name);
                if (copy != null && cloning == DuplicateRecordCloning.Ignore)
                    continue;
                if (copy == null)
                {
                    copy = new BlockTableRecord { Name = source.Name };
                    table.Add(copy);
                }
                foreach (ObjectId old in copy)
                    target.objects[old.handle].Erase();
                foreach (ObjectId entityId in source)
                    copy.AppendEntity((Entity)objects[entityId.handle].Copy());
            }
        }

        public void Dispose() { }
    }
}
