-- The SDK's store of web (Life) memberships: WebMembershipSqLiteEntity's columns, as SQLite-net maps them (DateTime as ticks).
CREATE TABLE "LifeMemberships" (
    "Id" varchar(36) PRIMARY KEY NOT NULL,
    "NextPaymentDueOn" bigint,
    "StartedOn" bigint,
    "Coupon" varchar,
    "ProductCategory" integer,
    "ProductId" varchar,
    "SubscriptionId" varchar,
    "ReferralCode" varchar,
    "DisabledMode" integer,
    "StoredAt" bigint,
    "CreatedAt" bigint,
    "ModifiedAt" bigint,
    "IsDeleted" integer,
    "DogId" varchar(36),
    "BenefactorId" varchar(36),
    "BenefactorEmail" varchar
);
