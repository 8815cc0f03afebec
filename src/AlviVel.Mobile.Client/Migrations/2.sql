-- The SDK's store of subscription plan memberships: SubscriptionPlanMembershipSqLiteEntity's columns, as SQLite-net maps them.
CREATE TABLE "SubscriptionPlanMembership" (
    "Id" varchar(36) PRIMARY KEY NOT NULL,
    "Expiration" bigint,
    "CreatedAt" bigint,
    "ModifiedAt" bigint,
    "ReferralCode" varchar,
    "StoredAt" bigint,
    "IsDeleted" integer,
    "OrderReference" varchar,
    "PlatformTypeId" varchar(36),
    "TransactionId" varchar,
    "SubscriptionPlanId" varchar(36),
    "SubscriptionPlanStateId" varchar(36),
    "DogId" varchar(36),
    "BenefactorId" varchar(36),
    "BenefactorEmail" varchar
);
