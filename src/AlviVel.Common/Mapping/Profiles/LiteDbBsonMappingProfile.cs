/*
 * Builds LiteDB BsonMapper instances that decide how the program's value types are stored in BSON.
 * ForCommonObjects registers the shared conversions for distance, weight, property names, type
 * qualifiers, email and time. ForOccurrenceStorage and ForPartitionedStore start from that shared
 * mapper and add type-name handling backed by a TypeCache. UploadQueue, and Default, which returns
 * its result, use a separate mapper that only stores UtcTime as ticks.
 */
namespace AlviVel.Common.Mapping.Profiles {
    using global::LiteDB;
    using AlviVel.Common.DataSync;
    using AlviVel.Common.Interfaces.Mapping;
    using AlviVel.Common.Serialisation;
    using AlviVel.Common.Support;
    using AlviVel.Common.Time;
    using AlviVel.Common.Typing;
    using AlviVel.Common.UnitOfMeasure;
    using System;

	public static class LiteDbBsonMappingProfile {

		public static BsonMapper ForOccurrenceStorage(TypeCache typeCache) {
			if(typeCache == null)
				throw new ArgumentNullException("typeCache", "[NullGuard] typeCache is null.");

			var mapper = ForCommonObjects();

			// This is registered after ForCommonObjects, so this TypeCache-backed reading of the
			// alias takes the place of the common TypeQualifier mapping.
			mapper.RegisterType<TypeQualifier>
			(
				serialize: tq => new BsonValue(tq.FullAlias),
				deserialize: b => typeCache.Convert(b.AsString)
			);

			return mapper ?? throw new InvalidOperationException("[NullGuard] Return value of method 'LiteDB.BsonMapper AlviVel.Common.Mapping.Profiles.LiteDbBsonMappingProfile::ForOccurrenceStorage(AlviVel.Common.Serialisation.TypeCache)' is null.");
		}

		/// <remarks>Keep this for now just in case we need to read from the old previous backup</remarks>
		public static BsonMapper ForPartitionedStore(TypeCache typeCache) {
			if (typeCache == null)
				throw new ArgumentNullException("typeCache", "[NullGuard] typeCache is null.");

            #region V2
            {
                var mapper = ForCommonObjects();

                mapper.RegisterType<RuntimeTypedObject>
                (
                    serialize: (rto => {
                        var typeAlias = new TypeQualifier(rto.Type).FullAlias;
                        var bsonValue = mapper.ToDocument(rto.Type, rto.Value) ?? new BsonValue(rto.Value);

                        // The stored shape is a document with the keys Type and Value, which the
                        // older branch of deserialize reads back.
                        var doc = new BsonDocument();
                        doc.Add("Type", new BsonValue(typeAlias));
                        doc.Add("Value", bsonValue);

                        return doc;
                    }),
                    deserialize: (bson) => {
                        var doc = bson.AsDocument;

                        // new "Json" format
                        {
                            // A document with a Json entry is read as a string, parsed as an Int32
                            // and wrapped. Otherwise control goes on to the Type/Value reading
                            // below.
                            var typeAlias = doc["Json"].AsString;

                            if (typeAlias != null)
                                return new RuntimeTypedObject(Int32.Parse(typeAlias));
                        }

                        // old format
                        {
                            var typeAlias = doc["Type"].AsString;
                            var type      = typeCache.Convert(typeCache.Convert(typeAlias));

                            // Document values are rebuilt as the resolved type through the mapper.
                            // Any other value is kept as its RawValue.
                            var value = doc["Value"];
                            return new RuntimeTypedObject(
                                value.IsDocument ?
                                    mapper.ToObject(type, value.AsDocument) : // document
                                    value.RawValue                            // value
                            );
                        }
                    }
                );

                return mapper ?? throw new InvalidOperationException("[NullGuard] Return value of method 'LiteDB.BsonMapper AlviVel.Common.Mapping.Profiles.LiteDbBsonMappingProfile::ForPartitionedStore(AlviVel.Common.Serialisation.TypeCache)' is null.");
            }
            #endregion
		}

		private static BsonMapper ForCommonObjects() {
			var mapper = new BsonMapper();

			// distance:
			mapper.RegisterType<Distance>
			(
				serialize: d => {
					var doc = new BsonDocument();
					// Distance is stored as a one-key document in metres, so 1.2 km becomes
					// {Value: 1200}. It is read back from the same key.
					doc.Add("Value", d.In(DistanceUnit.Metre));

					return doc;
				},
				deserialize: b => Distance.From(DistanceUnit.Metre, b.AsDocument["Value"])
			);

			// property name:
			mapper.RegisterType<PropertyName>
			(
				serialize: p => new BsonValue(p.Value),
				deserialize: b => PropertyName.UnsafeCreate(b.AsString)
			);

			// type qualifier:
			mapper.RegisterType<TypeQualifier>
			(
				serialize: tq => new BsonValue(tq.FullAlias),
				deserialize: b => new TypeQualifier(b.AsString)
			);

			// weight:
			mapper.RegisterType<Weight>
			(
				serialize: w => new BsonValue(w.In(WeightUnit.Kilogram)),
				deserialize: b => Weight.From(WeightUnit.Kilogram, b.AsDouble)
			);

			// email:
			mapper.RegisterType<Email>
			(
				serialize: e => new BsonValue(e.Full),
				deserialize: b => new Email(b.AsString)
			);

			// time:
			mapper.RegisterType<UtcTime>
			(
				serialize: utc => new BsonValue(utc.ToString()),
				deserialize: b => UtcTime.Parse(b.AsString)
			);
			

			return mapper;
		}
		public static BsonMapper UploadQueue() { // i.e. what is saved to file.
			var mapper = new BsonMapper();
			{
				mapper.RegisterType
				(
					serialize: (UtcTime time) => System.DateTime.SpecifyKind(time.ToDateTime(), DateTimeKind.Utc).Ticks,
					deserialize: (bson) => new System.DateTime(bson.AsInt64).ToUtcTime()
				);
			}
			return mapper ?? throw new InvalidOperationException("[NullGuard] Return value of method 'LiteDB.BsonMapper AlviVel.Common.Mapping.Profiles.LiteDbBsonMappingProfile::UploadQueue()' is null.");
		}

		public static BsonMapper Default(IMap mapper) {
			if(mapper == null)
				throw new ArgumentNullException("mapper", "[NullGuard] mapper is null.");

			// The mapper argument is checked for null, and the result is the same mapper that
			// UploadQueue builds.
			return UploadQueue() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'LiteDB.BsonMapper AlviVel.Common.Mapping.Profiles.LiteDbBsonMappingProfile::Default(AlviVel.Common.Interfaces.Mapping.IMap)' is null.");
		}
	}
}
