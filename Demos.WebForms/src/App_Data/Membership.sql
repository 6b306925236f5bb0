-- The table of Mono's SqliteMembershipProvider; the start command creates Membership.sqlite from it.
CREATE TABLE Users (
    pId CHAR(36) NOT NULL PRIMARY KEY,
    Username VARCHAR(255) NOT NULL,
    ApplicationName VARCHAR(255) NOT NULL,
    Email VARCHAR(128),
    Comment VARCHAR(128),
    Password VARCHAR(255) NOT NULL,
    PasswordQuestion VARCHAR(255),
    PasswordAnswer VARCHAR(255),
    IsApproved BOOLEAN,
    LastActivityDate TIMESTAMP,
    LastLoginDate TIMESTAMP,
    LastPasswordChangedDate TIMESTAMP,
    CreationDate TIMESTAMP,
    IsOnLine BOOLEAN,
    IsLockedOut BOOLEAN,
    LastLockedOutDate TIMESTAMP,
    FailedPasswordAttemptCount INTEGER,
    FailedPasswordAttemptWindowStart TIMESTAMP,
    FailedPasswordAnswerAttemptCount INTEGER,
    FailedPasswordAnswerAttemptWindowStart TIMESTAMP
);
CREATE UNIQUE INDEX idxUsernameApplicationName ON Users (Username, ApplicationName);
